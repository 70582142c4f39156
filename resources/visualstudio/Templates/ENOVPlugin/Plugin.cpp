// COPYRIGHT [!output company]
#include "T_ENOVPlugin[!output PlugInModuleName].h"
#include "ENOVPlugin[!output PlugInModuleName]Listener.h"

#include "TIE_ENOVIEventPlugin.h"
TIE_ENOVIEventPlugin(T_ENOVPlugin[!output PlugInModuleName]);
CATImplementClass(T_ENOVPlugin[!output PlugInModuleName], DataExtension, CATBaseUnknown, T_ENOVPlugin[!output PlugInModuleName]);

T_ENOVPlugin[!output PlugInModuleName]::T_ENOVPlugin[!output PlugInModuleName]() : _pListener(NULL)
{
}

T_ENOVPlugin[!output PlugInModuleName]::~T_ENOVPlugin[!output PlugInModuleName]()
{
  if (_pListener) _pListener->Release();
  _pListener = NULL;
}

HRESULT T_ENOVPlugin[!output PlugInModuleName]::Init()
{
  if (NULL == _pListener) _pListener = new ENOVPlugin[!output PlugInModuleName]Listener();
  return _pListener->Register();
}
