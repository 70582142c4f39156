namespace QuavaNex.VisualStudio.CATNewBase
{
    /// <summary>
    /// The context params Visual Studio hands an Add-Item wizard:
    /// [0] wizard type, [1] ProjectName, [2] ProjectItems, [3] LocalDirectory,
    /// [4] ItemName, [5] InstallationDirectory, [6] Silent.
    /// </summary>
    public class CatContextParams
    {
        private readonly object[] _params;

        public CatContextParams(object[] contextParams)
        {
            _params = contextParams ?? new object[0];
        }

        public string ProjectName { get { return Get(1); } }
        public string LocalDirectory { get { return Get(3); } }
        public string ItemName { get { return Get(4); } }
        public string InstallationDirectory { get { return Get(5); } }

        private string Get(int index)
        {
            return index < _params.Length ? _params[index] as string : null;
        }
    }
}
