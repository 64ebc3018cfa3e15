/*
 * Pairs a list of Question objects with a list of QuestionCategory objects.
 */
using eForms.Model.FormEngine;
using System.Collections.Generic;

namespace eForms.Model
{
    public class QuestionCategoryAndFactory
    {
        public List<Question> Factory1 { get; set; }
        public List<QuestionCategory> Factory2 { get; set; }
    }
}
