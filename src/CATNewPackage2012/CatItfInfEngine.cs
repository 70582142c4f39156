/*
 * Expands template lines like the base engine, and also replaces a "[!GenUUID]" tag with a freshly
 * generated GUID in C struct initializer form. The last GUID generated stays in a field, so
 * GetUuid can report it after the engine has run.
 */
using System;
using System.IO;
using System.Text;

using QuavaNex.VisualStudio.CATNewBase;

namespace QuavaNex.VisualStudio.CATNewPackage2012
{
    #region CatItfInfEngine class

    /// <summary>
    /// the CSharp/CATInterface.C8 Model source code generator.
    /// </summary>
    internal class CatItfInfEngine : InfFileEngine
    {
        #region data members private

        /// <summary>
        /// Holds the last GUID generated; null until a line with the tag has been processed.
        /// </summary>
        private string _uuId;

        #endregion data members private

        #region constructors

        public CatItfInfEngine(System.Collections.Generic.Dictionary<string, string> dico)
            : base(dico)
        { }

        #endregion constructors

        #region CATInfEngine override

        protected override int DecodeTags(ref string cs, ref StreamWriter swDest)
        {
            if (cs == null)
            {
                throw new ArgumentNullException("cs");
            }

            if (cs.Contains("[!GenUUID"))
            {
                _uuId = Guid.NewGuid().ToString();

                // Replaces tags with their uuid
                string[] lineParts = _uuId.Split(new[] { '-' });
                // A standard GUID string has five dash-separated groups, the last being twelve hex
                // digits, so the split is regrouped, e.g. "12345678-9abc-def0-1234-56789abcdef0"
                // gives "0x12345678,0x9abc,0xdef0,{ 0x12,0x34,0x56,0x78,0x9a,0xbc,0xde,0xf0}".
                if (lineParts.Length == 5 && lineParts[4].Length > 11)
                {
                    var myBuilder = new StringBuilder();
                    myBuilder.Append(String.Format("0x{0},0x{1},0x{2}", lineParts[0], lineParts[1], lineParts[2]));
                    myBuilder.Append(",{ 0x");
                    myBuilder.Append(String.Format(
                        "{0},0x{1},0x{2},0x{3},0x{4},0x{5},0x{6},0x{7}",
                        lineParts[3].Substring(0, 2),
                        lineParts[3].Substring(2),
                        lineParts[4].Substring(0, 2),
                        lineParts[4].Substring(2, 2),
                        lineParts[4].Substring(4, 2),
                        lineParts[4].Substring(6, 2),
                        lineParts[4].Substring(8, 2),
                        
                        lineParts[4].Substring(10, 2)));
                    myBuilder.Append("}");

                    // Only the exact "[!GenUUID]" text is replaced.
                    cs = cs.Replace("[!GenUUID]", myBuilder.ToString());
                }

                return base.DecodeTags(ref cs, ref swDest);
            }

            return base.DecodeTags(ref cs, ref swDest);
        }

        #endregion CATInfEngine override
        /// <summary>
        /// Each tagged line overwrites the value, so this returns the GUID of the last such line.
        /// </summary>
        public string GetUuid()
        {
            return this._uuId;
        }
    }
    #endregion CatItfInfEngine class
}
