/*
 * Pairs an employee code and name with one skill, its description, object group and a float skill
 * factor, plus a Selected flag, with no logic.
 */
#nullable enable

namespace eForms.Model.Common
{
    public class EmployeeSkills
    {
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public string? Skill { get; set; }
        public string? SkillDesc { get; set; }
        public string? ObjectGroup { get; set; }
        public float SkillFactor { get; set; }
        public bool Selected { get; set; }
    }
}
