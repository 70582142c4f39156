// COPYRIGHT [!output company]
#ifdef _WINDOWS_SOURCE
#ifdef __[!output PROJECT_NAME]
#define ExportedBy[!output PROJECT_NAME] __declspec(dllexport)
#else
#define ExportedBy[!output PROJECT_NAME] __declspec(dllimport)
#endif
#else
#define ExportedBy[!output PROJECT_NAME]
#endif
