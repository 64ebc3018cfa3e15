/*
 * Holds a question list and an answer list as private properties reachable only inside the class.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class Matrix
    {
        List<Question> lstQuestion { get; set; }

        List<Answer> lstAnswer { get; set; }
    }
}
