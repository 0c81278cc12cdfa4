using System.Security.Cryptography;
using System.Text;
using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>Caches each track's embedded picture as a file, so tiles show covers.</summary>
    public class CoverArtService
    {
        /// <summary>The cover's path, or null without one; throws when the file can't be read.</summary>
        public Task<string> GetCoverAsync(Track track)
        {
            return Task.Run(() =>
            {
                string folder = Path.Combine(FileSystem.CacheDirectory, "Covers");
                string name = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(track.FilePath)));
                string coverPath = Path.Combine(folder, name + ".cover");
                if (File.Exists(coverPath)) return coverPath;

                using TagLib.File file = TagLib.File.Create(track.FilePath);
                TagLib.IPicture picture = file.Tag.Pictures.FirstOrDefault();
                if (picture == null) return null;

                Directory.CreateDirectory(folder);
                File.WriteAllBytes(coverPath, picture.Data.Data);
                return coverPath;
            });
        }
    }
}
