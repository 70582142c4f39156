// COPYRIGHT [!output company]
#include "[!output PROJECT_NAME].h"

[!output PROJECT_NAME]::[!output PROJECT_NAME]()
{
}

[!output PROJECT_NAME]::~[!output PROJECT_NAME]()
{
}
