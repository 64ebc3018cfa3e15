/*
 * Groups a layout type string with nullable lists of report layout configurations, questions and
 * sections. The empty constructor leaves every list null, so readers must check each one before
 * iterating.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using eForms.Model.FormEngine;
using eForms.Model.Master;

#nullable enable

namespace eForms.Model.Common
{
    public class ReportLayoutType
    {
        public ReportLayoutType()
        {
        }

        public string? Type { get; set; }
        public List<ReportLayoutConfiguration>? configurations { get; set; }
        public List<QuestionInfo>? questions { get; set; }
        public List<Section>? sections { get; set; }
    }
}
