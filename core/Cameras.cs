/*
 * Describes cameras by ID and display name, lets a derived list return the cameras now available,
 * and marks camera objects as disposable.
 */
using System;
using System.Collections.ObjectModel;

namespace Mars.inPhoto.Core
{
    public interface ICameraInfo
    {
        string ID { get; }

        string Name { get; }
    }

    public abstract class CameraInfoBase : ICameraInfo
    {
        public string ID { get; protected set; }

        public string Name { get; protected set; }
    }

    public abstract class CameraListBase
    {
        public abstract ReadOnlyCollection<ICameraInfo> Get();
    }

    public interface ICamera : IDisposable
    {
    }
}
