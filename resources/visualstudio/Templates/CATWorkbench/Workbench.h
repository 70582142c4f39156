// COPYRIGHT [!output company]
// Workbench [!output WORKBENCH_NAME] of workshop [!output WORKSHOP_NAME]: implements CATIWorkbench.
#ifndef [!output CLASS_PREFIX][!output WORKBENCH_NAME]_H
#define [!output CLASS_PREFIX][!output WORKBENCH_NAME]_H

#include "CATBaseUnknown.h"
#include "CATListPV.h"
class CATCmdWorkbench;

class [!output CLASS_PREFIX][!output WORKBENCH_NAME] : public CATBaseUnknown
{
  CATDeclareClass;

public:
  [!output CLASS_PREFIX][!output WORKBENCH_NAME]();
  virtual ~[!output CLASS_PREFIX][!output WORKBENCH_NAME]();

  void CreateCommands();
  CATCmdWorkbench* CreateWorkbench();
  CATClassId GetAddinInterface();
  void GetCustomInterfaces(CATListPV* oDefaultIIDList, CATListPV* oCustomIIDList);
};

#endif
