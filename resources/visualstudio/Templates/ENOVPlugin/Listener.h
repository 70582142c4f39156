// COPYRIGHT [!output company]
// ENOVIA [!output ENOVIAV5VPM] plugin listener: implements ENOVISessionEvent and
// subscribes the module's event listeners.
#ifndef ENOVPlugin[!output PlugInModuleName]Listener_H
#define ENOVPlugin[!output PlugInModuleName]Listener_H

#include "CATBaseUnknown.h"

class ENOVPlugin[!output PlugInModuleName]Listener : public CATBaseUnknown
{
  CATDeclareClass;

public:
  ENOVPlugin[!output PlugInModuleName]Listener();
  virtual ~ENOVPlugin[!output PlugInModuleName]Listener();

  // Subscribes the listeners to the event manager.
  HRESULT Register();

private:
//}}Events
};

#endif
