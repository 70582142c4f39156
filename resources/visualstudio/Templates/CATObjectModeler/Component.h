// COPYRIGHT [!output company]
#ifndef [!output PROJECT_NAME]_H
#define [!output PROJECT_NAME]_H

[!if EXPORT_NEEDED]
#include "[!output MODULE_NAME].h"
[!endif]
[!if BASE_NAME]
#include "[!output BASE_NAME].h"
[!else]
#include "CATBaseUnknown.h"
[!endif]

[!if EXPORT_NEEDED]
class ExportedBy[!output MODULE_NAME] [!output PROJECT_NAME]
[!else]
class [!output PROJECT_NAME]
[!endif]
[!if BASE_NAME]
  : public [!output BASE_NAME]
[!else]
  : public CATBaseUnknown
[!endif]
{
  CATDeclareClass;

public:
  [!output PROJECT_NAME]();
  virtual ~[!output PROJECT_NAME]();

[!IceMethods]

private:
  [!output PROJECT_NAME](const [!output PROJECT_NAME]&);
  [!output PROJECT_NAME]& operator=(const [!output PROJECT_NAME]&);
};

#endif
