// COPYRIGHT [!output company]
#include "[!output PROJECT_NAME].h"

IID IID_[!output PROJECT_NAME] = { [!GenUUID] };

[!if BASE_NAME]
CATImplementInterface([!output PROJECT_NAME], [!output BASE_NAME]);
[!else]
CATImplementInterface([!output PROJECT_NAME], CATBaseUnknown);
[!endif]
[!if HANDLER]
[!if BASE_NAME]
CATImplementHandler([!output PROJECT_NAME], [!output BASE_NAME]);
[!else]
CATImplementHandler([!output PROJECT_NAME], CATBaseUnknown);
[!endif]
[!endif]
