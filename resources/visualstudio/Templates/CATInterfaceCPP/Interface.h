// COPYRIGHT [!output company]
#ifndef [!output PROJECT_NAME]_H
#define [!output PROJECT_NAME]_H

[!if BASE_NAME]
#include "[!output BASE_NAME].h"
[!else]
#include "CATBaseUnknown.h"
[!endif]
[!if EXPORT_NEEDED]
#include "[!output MODULE_NAME].h"

extern ExportedBy[!output MODULE_NAME] IID IID_[!output PROJECT_NAME];

[!if BASE_NAME]
class ExportedBy[!output MODULE_NAME] [!output PROJECT_NAME] : public [!output BASE_NAME]
[!else]
class ExportedBy[!output MODULE_NAME] [!output PROJECT_NAME] : public CATBaseUnknown
[!endif]
[!else]

extern IID IID_[!output PROJECT_NAME];

[!if BASE_NAME]
class [!output PROJECT_NAME] : public [!output BASE_NAME]
[!else]
class [!output PROJECT_NAME] : public CATBaseUnknown
[!endif]
[!endif]
{
  CATDeclareInterface;

public:
};

[!if HANDLER]
[!if BASE_NAME]
CATDeclareHandler([!output PROJECT_NAME], [!output BASE_NAME]);
[!else]
CATDeclareHandler([!output PROJECT_NAME], CATBaseUnknown);
[!endif]

[!endif]
#endif
