using System.Data.Entity.Core.Objects.DataClasses;

// The entity classes carry EdmEntityType/EdmScalarProperty attributes (EdmxTool code): this marks the
// assembly so that Entity Framework maps them by their attributes to the model in Model/*.csdl.
[assembly: EdmSchema]
