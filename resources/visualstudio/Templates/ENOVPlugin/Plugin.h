// COPYRIGHT [!output company]
// Data extension of late type T_ENOVPlugin[!output PlugInModuleName]: implements ENOVIEventPlugin.
#ifndef T_ENOVPlugin[!output PlugInModuleName]_H
#define T_ENOVPlugin[!output PlugInModuleName]_H

#include "CATBaseUnknown.h"
class ENOVPlugin[!output PlugInModuleName]Listener;

class T_ENOVPlugin[!output PlugInModuleName] : public CATBaseUnknown
{
  CATDeclareClass;

public:
  T_ENOVPlugin[!output PlugInModuleName]();
  virtual ~T_ENOVPlugin[!output PlugInModuleName]();

  // ENOVIEventPlugin: creates the listener and registers it.
  HRESULT Init();

private:
  ENOVPlugin[!output PlugInModuleName]Listener* _pListener;
};

#endif
