/*
 * Checks that cameras are listed from the folder the base class sets up: one per image file, named
 * after the file, with the file's full path as ID.
 */
using System.IO;
using System.Linq;
using Mars.inPhoto.Wdm;
using Xunit;

namespace Tests
{
    public class CameraListTests : CameraTest
    {
        [Fact]
        public void ListsOneCameraPerImageFileAndNoneWithoutImages()
        {
            // A file that is not an image is expected to give no camera.
            File.WriteAllText(Path.Combine(Folder, "notes.txt"), "not a camera");
            Assert.Empty(new CameraList().Get());

            AddCamera("front", FacePicture());
            AddCamera("back", FacePicture());
            var cameras = new CameraList().Get();

            Assert.Equal(new[] { "back", "front" }, cameras.Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(Path.Combine(Folder, "front.png"), cameras.Single(c => c.Name == "front").ID);
        }
    }
}
