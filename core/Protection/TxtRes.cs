namespace Mars.inPhoto.Core.Protection
{
    public static class TxtRes
    {
        // {0} is the product name.
        public const string DemoText = "{0} - DEMO VERSION";
    }
}
