using System;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A module of a CAA framework: project and folder &lt;Mod&gt;.m.
    /// </summary>
    public static class CatModule
    {
        public static bool IsAModule(string projectName)
        {
            return projectName != null && projectName.Length > 2 &&
                   projectName.EndsWith(".m", StringComparison.Ordinal);
        }
    }
}
