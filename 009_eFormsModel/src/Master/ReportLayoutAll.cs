/*
 * Gathers report layout data: template and report ids, a numbering flag, banner bytes, orientation
 * and an edit-popup flag. It also holds lists of layouts, sections, questions, panels and panel
 * configurations. Layout, Section and Panel are the small row types that fill three of those
 * lists.
 */
using eForms.Model.FormEngine;

namespace eForms.Model.Master;

public class ReportLayoutAll
{
    /// <summary>
    /// Sets all six lists to new empty lists, so callers can add items at once.
    /// </summary>
    public ReportLayoutAll()
    {
        listLayouts = new List<Layout>();
        listSections = new List<Section>();
        listQuestions = new List<QuestionInfo>();
        listPanels = new List<Panel>();
        listPanelConfiguration = new List<ReportLayoutConfiguration>();
        allQuestions = new List<QuestionInfo>();
    }

    public int TemplateId { get; set; }
    public int TemplateRptId { get; set; }
    public string TemplateReportName { get; set; }
    public int ReportLayoutId { get; set; }
    public bool IsReportNumbering { get; set; }
    public byte[] BannerData { get; set; }
    public string Orientation { get; set; }
    public bool isEditPop { get; set; }

    public List<Layout> listLayouts { get; set; }
    public List<Section> listSections { get; set; }
    public List<QuestionInfo> listQuestions { get; set; }
    public List<Panel> listPanels { get; set; }
    public List<ReportLayoutConfiguration> listPanelConfiguration { get; set; }
    /// <summary>
    /// allQuestions and listQuestions share the QuestionInfo type but are separate lists; filling
    /// one leaves the other empty.
    /// </summary>
    public List<QuestionInfo> allQuestions { get; set; }
}

public class Layout
{
    public int LayoutId { get; set; }
    public string LayoutName { get; set; }
    public string LayoutIconPath { get; set; }
}

public class Section
{
    public int QuestionCategoryId { get; set; }
    public string QuestionCategoryName { get; set; }
}

public class Panel
{
    public int PanelId { get; set; }
    public int LayoutId { get; set; }
    public string PanelName { get; set; }
}
