/*
 * Pairs a line-of-business code with its name, both strings.
 */
namespace eForms.Model.FormEngine
{
    public class LineOfBusiness
    {
        public string LobCode { get; set; }
        public string LobName { get; set; }
    }
}
