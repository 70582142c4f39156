// COPYRIGHT [!output company]
#include "[!output PROJECT_NAME].h"
#include <exception>

CATImplementClass([!output PROJECT_NAME], [!output IMPL_TYPE], [!output BASE_CLASS], [!output IMPL_SRC]);

[!ItfDeclarations]

[!output PROJECT_NAME]::[!output PROJECT_NAME]()
{
}

[!output PROJECT_NAME]::~[!output PROJECT_NAME]()
{
}

[!IceImplementations]
