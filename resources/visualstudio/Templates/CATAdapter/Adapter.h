// COPYRIGHT [!output company]
// Adapter of [!output INTERFACE_NAME]: default implementations to derive from.
#ifndef [!output PROJECT_NAME]_H
#define [!output PROJECT_NAME]_H

[!if EXPORT_NEEDED]
#include "[!output MODULE_NAME].h"
[!endif]
#include "[!output BASE_NAME].h"
#include "[!output INTERFACE_NAME].h"

[!if EXPORT_NEEDED]
class ExportedBy[!output MODULE_NAME] [!output PROJECT_NAME] : public [!output BASE_NAME]
[!else]
class [!output PROJECT_NAME] : public [!output BASE_NAME]
[!endif]
{
public:
  [!output PROJECT_NAME]();
  virtual ~[!output PROJECT_NAME]();

[!adapterHeader]
};

#endif
