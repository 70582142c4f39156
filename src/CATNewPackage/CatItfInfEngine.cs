/*
 * Reads inf template lines and replaces the [!GenUUID] tag with a new GUID in C-style initializer
 * form before passing the line to the base tag decoder. The last GUID made is kept for GetUuid.
 */
namespace QuavaNex.VisualStudio.CATNewPackage {
#region

using System;
using System.Collections.Generic;
using QuavaNex.VisualStudio.CATNewBase;
#endregion

    internal class CatItfInfEngine : InfFileEngine {

        #region Parameter

        // Pour le tag[!GenUUID]
        private string _uuId;

        #endregion

        #region Constructor

        public CatItfInfEngine(Dictionary<string, string> dico) : base(dico) {
        }

        #endregion

        #region methods

        protected override int DecodeTags(ref String cs) {

            if (null == cs) throw new ArgumentNullException("cs");

            // if the inf file contains [!GenUUID] we replace it by a correct formatted UUID
            /*     0x4f036980,0x503f,0x11d6,{ 0x8f,0x72,0x08,0x00,0x48,0x34,0x59,0x17 }
             * or 0xB00384B,0x2DFB,0x4fa4,{ 0xA5,0xEA,0xF6,0xB1,0xCD,0x08,0x65,0xE8 }
             */
            if (cs.Contains("[!GenUUID")) {
                // A new GUID is made for every line containing the tag, so _uuId holds the last
                // one.
                _uuId = Guid.NewGuid().ToString();
                var uuidelements = _uuId.Split('-');

                // Guid text is five dash-separated groups, the last twelve hex digits, so
                // "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee" becomes "0xaaaaaaaa,0xbbbb,0xcccc,{
                // 0xdd,0xdd,0xee,0xee,0xee,0xee,0xee,0xee}".
                if (uuidelements.Length == 5 && uuidelements[4].Length > 11) {
                    var uuid = new System.Text.StringBuilder();
                    uuid.Append(String.Format("0x{0},0x{1},0x{2}", uuidelements[0], uuidelements[1], uuidelements[2]));
                    uuid.Append(",{ 0x");
                    uuid.Append(String.Format("{0},0x{1},0x{2},0x{3},0x{4},0x{5},0x{6},0x{7}",
                                              uuidelements[3].Substring(0, 2), uuidelements[3].Substring(2),
                                              uuidelements[4].Substring(0, 2), uuidelements[4].Substring(2, 2),
                                              uuidelements[4].Substring(4, 2), uuidelements[4].Substring(6, 2),
                                              uuidelements[4].Substring(8, 2), uuidelements[4].Substring(10, 2)));
                    uuid.Append("}");

                    // Only the exact "[!GenUUID]" text is replaced, although any "[!GenUUID"
                    // prefix triggers generation.
                    cs = cs.Replace("[!GenUUID]", uuid.ToString());
                }
                return base.DecodeTags(ref cs);
            }
            return base.DecodeTags(ref cs);

        }

        /// <summary>
        /// Returns the dashed GUID text, or null if no tagged line has been decoded yet.
        /// </summary>
        public string GetUuid() {
            return _uuId;
        }

        #endregion

    }
}
