/*
 * Holds the package and command-set GUIDs as string constants and exposes them as Guid values
 * parsed once from those strings, so both forms agree.
 */
using System;

namespace QuavaNex.VisualStudio.CATNewPackage {
  public static class GuidList {
    internal const string GuidCATNewPackagePkgString = "AD271112-B038-4F1A-A083-CFA683876378";
    internal const string GuidCATNewPackageCmdSetString = "A51E2022-E2B3-4EC5-BCDE-7DAD6A0D3A1B";

    public static Guid GuidCATNewPackagePkg { get { return guidCATNewPackagePkg; } }
    public static Guid GuidCATNewPackageCmdSet { get { return guidCATNewPackageCmdSet; } }

    private static readonly Guid guidCATNewPackagePkg = new Guid(GuidCATNewPackagePkgString);
    private static readonly Guid guidCATNewPackageCmdSet = new Guid(GuidCATNewPackageCmdSetString);

  };
}
