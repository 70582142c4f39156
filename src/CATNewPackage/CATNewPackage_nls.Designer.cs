namespace QuavaNex.VisualStudio.CATNewPackage {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CATNewPackage_nls {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CATNewPackage_nls() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuavaNex.VisualStudio.CATNewPackage.CATNewPackage_nls", typeof(CATNewPackage_nls).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string _Add_new_Item {
            get {
                return ResourceManager.GetString("_Add_new_Item", resourceCulture);
            }
        }

        internal static string _Sorry__but_such_test_object_is_not_valid_for_this_level {
            get {
                return ResourceManager.GetString("_Sorry__but_such_test_object_is_not_valid_for_this_level", resourceCulture);
            }
        }

        internal static string AlreadyExists {
            get {
                return ResourceManager.GetString("AlreadyExists", resourceCulture);
            }
        }

        internal static string ATestCaseWithTheSameNameAlreadyExists {
            get {
                return ResourceManager.GetString("ATestCaseWithTheSameNameAlreadyExists", resourceCulture);
            }
        }

        internal static string CannotFindInterfaceX0InX1Prerequisites {
            get {
                return ResourceManager.GetString("CannotFindInterfaceX0InX1Prerequisites", resourceCulture);
            }
        }

        internal static string ItemWasSetToReadWriteMode {
            get {
                return ResourceManager.GetString("ItemWasSetToReadWriteMode", resourceCulture);
            }
        }

        internal static string NotAModuleProject {
            get {
                return ResourceManager.GetString("NotAModuleProject", resourceCulture);
            }
        }

        internal static string PleaseSelectATestFrameworkToCreateATestCas {
            get {
                return ResourceManager.GetString("PleaseSelectATestFrameworkToCreateATestCas", resourceCulture);
            }
        }

        internal static string ThisItemCanOnlyBeAddedToAFramework {
            get {
                return ResourceManager.GetString("ThisItemCanOnlyBeAddedToAFramework", resourceCulture);
            }
        }
    }
}
