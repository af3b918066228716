namespace Mars.inPhoto.Core.Processing
{
    // Where a processor runs: the values are flags, so LiveViewCaptureOnly means both.
    public enum ProcessorMode
    {
        LiveViewOnly = 1,
        CaptureOnly = 2,
        LiveViewCaptureOnly = 3
    }

    public abstract class ProcessorBase
    {
        private bool isEnabled = true;
        private ProcessorMode mode = ProcessorMode.LiveViewOnly;

        public ProcessorMode Mode { get { return mode; } set { mode = value; } }

        public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }

        // Works on context.Preview.
        public abstract void Process(ProcessorContext context);
    }
}
