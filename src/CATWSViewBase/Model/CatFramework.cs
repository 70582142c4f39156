using System.IO;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A CAA framework: a folder holding IdentityCard\IdentityCard.h.
    /// </summary>
    public static class CatFramework
    {
        public static bool IsAFramework(string path)
        {
            return path != null && File.Exists(Path.Combine(path, "IdentityCard", "IdentityCard.h"));
        }
    }
}
