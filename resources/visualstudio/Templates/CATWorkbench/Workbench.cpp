// COPYRIGHT [!output company]
#include "[!output CLASS_PREFIX][!output WORKBENCH_NAME].h"
#include "[!output CLASS_PREFIX]I[!output WORKBENCH_NAME]Factory.h"
#include "[!output CLASS_PREFIX]I[!output WORKBENCH_NAME]Addin.h"
#include "CATCreateWorkshop.h"
#include "CATWorkshopConfigurationFactory.h"

CATImplementClass([!output CLASS_PREFIX][!output WORKBENCH_NAME], Implementation, CATBaseUnknown, CATNull);

#include "TIE_CATIWorkbench.h"
TIE_CATIWorkbench([!output CLASS_PREFIX][!output WORKBENCH_NAME]);

// Factory of the workbench, for workshop [!output WORKSHOP_NAME]
CATDeclareConfigurationFactory([!output CLASS_PREFIX][!output WORKBENCH_NAME]);
CATImplementConfigurationFactory([!output CLASS_PREFIX][!output WORKBENCH_NAME], [!output CLASS_PREFIX]I[!output WORKBENCH_NAME]Factory);

[!output CLASS_PREFIX][!output WORKBENCH_NAME]::[!output CLASS_PREFIX][!output WORKBENCH_NAME]()
{
}

[!output CLASS_PREFIX][!output WORKBENCH_NAME]::~[!output CLASS_PREFIX][!output WORKBENCH_NAME]()
{
}

void [!output CLASS_PREFIX][!output WORKBENCH_NAME]::CreateCommands()
{
  // Create the command headers here.
}

CATCmdWorkbench* [!output CLASS_PREFIX][!output WORKBENCH_NAME]::CreateWorkbench()
{
  NewAccess(CATCmdWorkbench, pWorkbench, [!output CLASS_PREFIX][!output WORKBENCH_NAME]);
  return pWorkbench;
}

CATClassId [!output CLASS_PREFIX][!output WORKBENCH_NAME]::GetAddinInterface()
{
  return "[!output CLASS_PREFIX]I[!output WORKBENCH_NAME]Addin";
}

void [!output CLASS_PREFIX][!output WORKBENCH_NAME]::GetCustomInterfaces(CATListPV* oDefaultIIDList, CATListPV* oCustomIIDList)
{
}
