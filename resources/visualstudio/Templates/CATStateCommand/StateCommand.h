// COPYRIGHT [!output company]
#ifndef [!output PROJECT_NAME]_H
#define [!output PROJECT_NAME]_H

#include "CATStateCommand.h"
class CATIndicationAgent;

class [!output PROJECT_NAME] : public CATStateCommand
{
public:
[!if ARGS]
  [!output PROJECT_NAME](void* iArgument);
[!else]
  [!output PROJECT_NAME]();
[!endif]
  virtual ~[!output PROJECT_NAME]();

  virtual void BuildGraph();
  CATBoolean ActionOne(void* iData);

private:
  CATIndicationAgent* _Indication;
};

#endif
