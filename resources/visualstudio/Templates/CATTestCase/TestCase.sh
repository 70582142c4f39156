# COPYRIGHT [!output company]
# ODT [!output PROJECT_NAME]
[!output SUPPORTED_OS][!output IS_A_RECORD]
[!if ODT_ENV]
ODT_ENV="[!output ODT_ENV]"; export ODT_ENV
[!endif]
[!if ENOVIA]
ENOVIA_SERVER="[!output ENOVIA]"; export ENOVIA_SERVER
[!endif]

[!output ODT_EXECUTABLE]
return $?
