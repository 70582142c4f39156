// COPYRIGHT [!output company]
#include "[!output PROJECT_NAME].h"
#include "CATIndicationAgent.h"
#include "CATCreateExternalObject.h"

[!if ARGS]
CATCreateClassArg([!output PROJECT_NAME], void);

[!output PROJECT_NAME]::[!output PROJECT_NAME](void* iArgument) :
[!else]
CATCreateClass([!output PROJECT_NAME]);

[!output PROJECT_NAME]::[!output PROJECT_NAME]() :
[!endif]
[!if EXCLUSIVE]
  CATStateCommand("[!output PROJECT_NAME]", CATDlgEngOneShot, CATCommandModeExclusive),
[!else]
  CATStateCommand("[!output PROJECT_NAME]", CATDlgEngOneShot, CATCommandModeUndefined),
[!endif]
  _Indication(NULL)
{
}

[!output PROJECT_NAME]::~[!output PROJECT_NAME]()
{
  if (_Indication) _Indication->RequestDelayedDestruction();
  _Indication = NULL;
}

void [!output PROJECT_NAME]::BuildGraph()
{
  _Indication = new CATIndicationAgent("Indication");
  CATDialogState* pState = GetInitialState("State");
  pState->AddDialogAgent(_Indication);
  AddTransition(pState, NULL, IsOutputSetCondition(_Indication),
                Action((ActionMethod)&[!output PROJECT_NAME]::ActionOne));
}

CATBoolean [!output PROJECT_NAME]::ActionOne(void* iData)
{
  return TRUE;
}
