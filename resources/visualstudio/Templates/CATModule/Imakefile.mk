# COPYRIGHT [!output company]
# Imakefile.mk of module [!output PROJECT_NAME].m

BUILT_OBJECT_TYPE=[!output MODULE_TYPE]

WIZARD_LINK_MODULES = [!output MORE_LINKS]
LINK_WITH = $(WIZARD_LINK_MODULES)
[!if BEFORE419]

# Build level before R419: settings per OS
OS = COMMON
[!endif]
