/*
 * Describes a DirectShow video device: its name is the display name and its moniker string is the
 * ID that Camera later uses to open it.
 */
using AForge.Video.DirectShow;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
    public class CameraInfo : CameraInfoBase
    {
        public CameraInfo(FilterInfo filterInfo)
        {
            Name = filterInfo.Name;
            ID = filterInfo.MonikerString;
        }
    }
}
