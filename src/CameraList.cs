/*
 * Lists the system's DirectShow video input devices as a read-only list of CameraInfo entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AForge.Video.DirectShow;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
    public class CameraList : CameraListBase
    {
        public override ReadOnlyCollection<ICameraInfo> Get()
        {
            var list = new List<ICameraInfo>();
            try
            {
                var videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                // Select is lazy, so the devices are read while AddRange runs, inside the try.
                var cams = videoDevices.Cast<FilterInfo>().Select(videoDevice => new CameraInfo(videoDevice));
                list.AddRange(cams);
            }
            catch (System.ApplicationException)
            {
                // AddRange may already have added some entries when it throws, so the list is
                // cleared and the caller gets an empty list, not a partial one.
                list.Clear();
            }
            return list.AsReadOnly();
        }
    }
}
