// COPYRIGHT [!output company]
#ifndef [!output PROJECT_NAME]_H
#define [!output PROJECT_NAME]_H

#include "CATCommand.h"

class [!output PROJECT_NAME] : public CATCommand
{
public:
[!if ARGS]
  [!output PROJECT_NAME](void* iArgument);
[!else]
  [!output PROJECT_NAME]();
[!endif]
  virtual ~[!output PROJECT_NAME]();

  virtual CATStatusChangeRC Activate(CATCommand* iFromClient, CATNotification* iNotif);
  virtual CATStatusChangeRC Desactivate(CATCommand* iFromClient, CATNotification* iNotif);
  virtual CATStatusChangeRC Cancel(CATCommand* iFromClient, CATNotification* iNotif);
};

#endif
