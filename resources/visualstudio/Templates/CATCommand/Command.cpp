// COPYRIGHT [!output company]
#include "[!output PROJECT_NAME].h"
#include "CATCreateExternalObject.h"

[!if ARGS]
CATCreateClassArg([!output PROJECT_NAME], void);

[!output PROJECT_NAME]::[!output PROJECT_NAME](void* iArgument) :
[!else]
CATCreateClass([!output PROJECT_NAME]);

[!output PROJECT_NAME]::[!output PROJECT_NAME]() :
[!endif]
[!if EXCLUSIVE]
  CATCommand(NULL, "[!output PROJECT_NAME]", CATCommandModeExclusive)
[!else]
  CATCommand(NULL, "[!output PROJECT_NAME]", CATCommandModeShared)
[!endif]
{
}

[!output PROJECT_NAME]::~[!output PROJECT_NAME]()
{
}

CATStatusChangeRC [!output PROJECT_NAME]::Activate(CATCommand* iFromClient, CATNotification* iNotif)
{
  return CATStatusChangeRCCompleted;
}

CATStatusChangeRC [!output PROJECT_NAME]::Desactivate(CATCommand* iFromClient, CATNotification* iNotif)
{
  return CATStatusChangeRCCompleted;
}

CATStatusChangeRC [!output PROJECT_NAME]::Cancel(CATCommand* iFromClient, CATNotification* iNotif)
{
  RequestDelayedDestruction();
  return CATStatusChangeRCCompleted;
}
