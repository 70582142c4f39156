// COPYRIGHT [!output company]
#include "ENOVPlugin[!output PlugInModuleName]Listener.h"
#include "ENOVIEventManager.h"
#include "ENOVIEvent.h"
#include "VPMSession.h"
#include "CATUnicodeString.h"
//}}IncludeSection

#include "TIE_ENOVISessionEvent.h"
TIE_ENOVISessionEvent(ENOVPlugin[!output PlugInModuleName]Listener);
CATImplementClass(ENOVPlugin[!output PlugInModuleName]Listener, Implementation, CATBaseUnknown, CATNull);

ENOVPlugin[!output PlugInModuleName]Listener::ENOVPlugin[!output PlugInModuleName]Listener()
{
}

ENOVPlugin[!output PlugInModuleName]Listener::~ENOVPlugin[!output PlugInModuleName]Listener()
{
//}}DestructorSection
}

HRESULT ENOVPlugin[!output PlugInModuleName]Listener::Register()
{
  ENOVIEventManager_var hEventManager;
  HRESULT Rc = VPMSession::OpenSession()->GetEventManager(hEventManager);
  if (FAILED(Rc) || NULL_var == hEventManager) return E_FAIL;
  CATUnicodeString usTypeName, usEventName;

//}}RegisterSection
  return Rc;
}
