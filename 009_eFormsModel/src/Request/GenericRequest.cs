/*
 * Empty public request class with no members of its own.
 */
namespace eForms.Model.Request
{
    public class GenericRequest
    {
    }
}
