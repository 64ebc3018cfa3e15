/*
 * Empty internal response class, visible only inside its own assembly.
 */
namespace eForms.Model.Response
{
    internal class GenericResponse
    {
    }
}
