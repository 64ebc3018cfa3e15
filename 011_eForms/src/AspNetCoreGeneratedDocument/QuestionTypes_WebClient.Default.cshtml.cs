/*
 * Turns one form question into the HTML of the web client form. Flags are first read from the
 * question's properties map as lowercase strings. A single branch chosen by answerTypeId then
 * writes the question's group, its numbered label, the comment, video and photo icons and its
 * input control. Additional answers and option dependents are numbered in place on the shared
 * QuestionInfo objects before each recursive Component.InvokeAsync call, so numbering always comes
 * before rendering. Inline webclient.* handlers and ids and names built from prefixes plus the
 * question and answer ids tie the icons, inputs and dependent blocks together.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System.Runtime.CompilerServices;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Razor.Hosting;
    using global::System.Threading.Tasks;

    /// <summary>
    /// Default view of the QuestionTypes_WebClient view component, typed to one QuestionInfo. It
    /// writes the markup for that single question and invokes the same view component for each
    /// nested question. A whole question tree is therefore rendered one node per invocation, to
    /// whatever depth the data nests.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Shared_Components_QuestionTypes_WebClient_Default : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<eForms.Model.FormEngine.QuestionInfo>
    {
        /// <summary>
        /// Renders the question through one chain of exact string comparisons on answerTypeId, so
        /// "01" or " 1" matches no branch. Ids 11, 15, 16, 19, 20, 23, 24 and 25 write nothing, and
        /// so does any id no branch names. In those cases the question's additional answers are not
        /// rendered either. Every branch that recurses assigns each child's number before invoking
        /// it.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // WriteLiteral sends fixed markup out unencoded, while Write and every non-literal
            // attribute part HTML-encode what they are given. That split holds through the whole
            // method: tags and class names travel as literals, and every model value, such as
            // question text, ids and keys, is encoded on the way out. A question text containing
            // <b> therefore appears on the page as those characters.
            WriteLiteral("\r\n");
#nullable restore
#line 1 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    // Each flag is read from the properties map and lowercased at once, so every key must be
    // present with a non-null value. A null value throws at ToLower. Only MaxCharAnsTextBox is
    // probed with ContainsKey first. Lowercasing makes every later == "true" test
    // case-insensitive: "True" and "TRUE" both count, while any other text, such as "yes" or "1",
    // counts as false.
    string isReadOnly = Model.properties["IsReadOnly"].ToLower();
    // Besides labelColor and the asterisk, nothing below reads this flag, and no input is given a
    // required attribute from it. Types 26 and 28 use it only for the asterisk, and type 14
    // ignores it entirely, so a mandatory heading looks the same as an optional one.
    string mandateAnswer = Model.properties["MandateAnswer"].ToLower();
    // This is the question-level permission. Options of the radio and checkbox lists read their
    // own AllowComment from ans.validation instead. A question may therefore show a disabled
    // comment icon while one of its options shows an enabled one, or the other way round.
    string allowComment = Model.properties["AllowComment"].ToLower();
    // Only the branches that write the three upload icons read this value: types 1, 2, 3 and 27,
    // 4, 9, 10, 12, 13 and 30. The table types 18, 26 and 28 and the heading type 14 write no
    // icons, so for them this flag and its video and comment counterparts change nothing.
    string allowPhoto = Model.properties["AllowPhoto"].ToLower();
    // For the type 1 question-level icon, the allowed video class is written as "cursor-pointer "
    // with a trailing space. In the checkbox branch, the video and photo classes are "
    // cursor-pointer" with a leading space. The spaces only pad the class list, so each spelling
    // yields the same cursor-pointer class.
    string allowVideo = Model.properties["AllowVideo"].ToLower();
    string allowDocument = Model.properties["AllowDocument"].ToLower();
    // mandateComment is later written unquoted into inline onclick handlers. After lowercasing, a
    // stored "True" becomes the JavaScript literal true, as in webclient.showCommentModal(this,
    // true);.
    string mandateComment = Model.properties["MandateComment"].ToLower();
    string mandatePhoto = Model.properties["MandatePhoto"].ToLower();
    string mandateVideo = Model.properties["MandateVideo"].ToLower();
    string dataSourceName = Model.properties["DynamicDataSourceMasterName"].ToLower();
    string staticDataSourceName = Model.properties["StaticDataSourceName"].ToLower();
    string autoPopulateFieldName = Model.properties["AutopopulateFiledName"].ToLower();
    // Only types 2 and 9 read ansTypeTxt, for their maxlength and counter. A MaxCharAnsTextBox
    // setting on a radio, drop-down or date question therefore has no visible effect.
    string ansTypeTxt = "";
    // ansTypeTxt feeds both the maxlength attribute and the "0 / n" counter of the text box and
    // text area. Without the key it stays empty.
    if (Model.properties.ContainsKey("MaxCharAnsTextBox"))
    {
        // "0" means no limit and is mapped to empty, giving maxlength="" and a counter reading "0
        // / ". Any other value passes through as text and is neither parsed nor range-checked
        // here. For example, "250" gives maxlength="250" and a counter of "0 / 250".
        if (Model.properties["MaxCharAnsTextBox"] == "0")
        {
            ansTypeTxt = "";
        }
        else
        {
            ansTypeTxt = Model.properties["MaxCharAnsTextBox"];
        }       
    }
    // When mandateAnswer is not true, this empty string still starts the class list. The accordion
    // labels then come out as class="  w-100 d-flex justify-content-between", where the two
    // leading spaces are the prefix of the next part. An empty string is not null, so it does not
    // suppress the attribute.
    string labelColor = "";
    // labelColor and the "*" written in each branch both come from this one test, so the colour
    // and the marker always agree.
    if (mandateAnswer.Equals("true"))
    {
        // Only this class colours a mandatory label. It goes on the accordion labels of types 1,
        // 2, 3/27, 4, 9, 10, 12 and 13/30 and on the type 18 label. Type 26 colours only its
        // asterisk inline, and types 14 and 28 never take it.
        labelColor = "required-color";
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 38 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
     // Type 1 is the radio list. Unlike the other input types, it places its additional answers
     // inside the group, between the label and the options. It also writes no data-answer-type
     // attribute on the group.
     if (Model.answerTypeId == "1")
    {

#line default
#line hidden
#nullable disable
            // Besides lacking data-answer-type, the radio group is the only group written without
            // a name attribute; every other branch sets name to the bare question id. A lookup of
            // groups by that name or by data-answer-type therefore does not match a type 1
            // question.
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\" >\r\n            <span");
            // The span's for value, radio_ plus the question id, is the same string every radio of
            // this question uses as its shared name below. For question 12 both read radio_12.
            BeginWriteAttribute("for", " for=\"", 1898, "\"", 1927, 2);
            WriteAttributeValue("", 1904, "radio_", 1904, 6, true);
#nullable restore
#line 40 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// A non-literal part is HTML-encoded as it is written, and a null part is skipped together with
// its prefix. Because this attribute has two parts, the attribute itself is still written; with a
// null question id it would read for="radio_".
WriteAttributeValue("", 1910, Model.questionId, 1910, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // With mandateAnswer "true" the parts join as class="required-color  w-100 d-flex
            // justify-content-between". Each WriteAttributeValue writes its prefix, here two
            // spaces or one, and then its value, so reordering the parts moves their spaces with
            // them.
            BeginWriteAttribute("class", " class=\"", 1928, "\"", 1988, 4);
            WriteAttributeValue("", 1936, labelColor, 1936, 14, false);
            WriteAttributeValue("  ", 1950, "w-100", 1952, 7, true);
            WriteAttributeValue(" ", 1957, "d-flex", 1958, 7, true);
            WriteAttributeValue(" ", 1964, "justify-content-between", 1965, 24, true);
            EndWriteAttribute();
            WriteLiteral(" >\r\n                ");
#nullable restore
#line 41 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // A question number of "0" prints as empty. The ". " separator after it is written
           // either way, so such a label starts with ". ".
           Write(Model.questionNumber == "0" ? "" : Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 41 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                         // Write HTML-encodes the question text, so stored
                                                                         // markup shows as plain characters rather than being
                                                                         // rendered. A null text writes nothing, and the
                                                                         // label then reads only the number and ". ".
                                                                         Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral(" ");
#nullable restore
#line 41 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                               // Same test as labelColor. A MandateAnswer in any
                                                                                               // casing of "true" shows the asterisk; anything else
                                                                                               // shows nothing.
                                                                                               Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            // The question-level icon set holds comment, video and photo. Options repeat the set
            // with their own permissions.
            WriteLiteral("               \r\n\r\n                <div class=\"uploadOptions\" >\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 2221, "\"", 2255, 2);
            // Question-level ids are a prefix plus the question id. Question 12 gives
            // lbl-comment_12, lbl-fileupload-video_12 and lbl-fileupload-image_12.
            WriteAttributeValue("", 2226, "lbl-comment_", 2226, 12, true);
#nullable restore
#line 44 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 2238, Model.questionId, 2238, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 2256, "\"", 2349, 3);
            // The labels are written with no content, so in the markup the three icons differ only
            // by class: chatOption, videoOption or imageOption next to normalActionIcon. Every
            // branch that writes icons repeats this pairing for question-level and option-level
            // icons alike.
            WriteAttributeValue("", 2264, "normalActionIcon", 2264, 16, true);
            WriteAttributeValue(" ", 2280, "chatOption", 2281, 11, true);
#nullable restore
#line 44 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// AllowComment only picks the class, cursor-pointer or disabled. The onclick handler below is
// written in both cases, so the class is all that separates an allowed icon from a blocked one.
// The video and photo icons follow the same rule.
WriteAttributeValue(" ", 2291, allowComment == "true" ? "cursor-pointer" : "disabled", 2292, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // An attribute begun with zero value parts is still written, as alt="", rather than
            // left out. The same holds for the empty comment attribute below.
            BeginWriteAttribute("alt", " alt=\"", 2350, "\"", 2356, 0);
            EndWriteAttribute();
            // The handler text is assembled in pieces. With MandateComment "False" it reads
            // webclient.showCommentModal(this, false);.
            BeginWriteAttribute("onclick", " onclick=\"", 2357, "\"", 2417, 3);
            WriteAttributeValue("", 2367, "webclient.showCommentModal(this,", 2367, 32, true);
            // mandateComment cannot be null here, since ToLower above would have thrown first, but
            // it can be empty. An empty flag still writes its space prefix, giving
            // webclient.showCommentModal(this, ); so the script receives only one argument.
            WriteAttributeValue(" ", 2399, mandateComment, 2400, 15, false);
            WriteAttributeValue("", 2415, ");", 2415, 2, true);
            EndWriteAttribute();
            // The comment attribute is emitted empty on every render. No stored comment is written
            // into it here.
            BeginWriteAttribute("comment", " comment=\"", 2418, "\"", 2428, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 2466, "\"", 2509, 2);
            WriteAttributeValue("", 2471, "lbl-fileupload-video_", 2471, 21, true);
#nullable restore
#line 45 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 2492, Model.questionId, 2492, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 2510, "\"", 2603, 3);
            WriteAttributeValue("", 2518, "normalActionIcon", 2518, 16, true);
            WriteAttributeValue(" ", 2534, "videoOption", 2535, 12, true);
#nullable restore
#line 45 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 2546, allowVideo == "true" ? "cursor-pointer " : "disabled", 2547, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 2604, "\"", 2610, 0);
            EndWriteAttribute();
            // Question-level uploads pass '0' as the third argument, where option-level icons pass
            // the answer id. For question 12 this gives webclient.showFileUploadModal('video', 12,
            // '0'), and for option 5 of it ('video', 12, 5). The question id is written unquoted,
            // so it reaches the script as whatever literal its text forms.
            BeginWriteAttribute("onclick", " onclick=\"", 2611, "\"", 2683, 4);
            WriteAttributeValue("", 2621, "webclient.showFileUploadModal(\'video\',", 2621, 38, true);
            WriteAttributeValue(" ", 2659, 
#nullable restore
#line 45 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                                     Model.questionId

#line default
#line hidden
#nullable disable
            , 2660, 17, false);
            WriteAttributeValue("", 2677, ",", 2677, 1, true);
            // The '0' is a quoted literal, so the script gets the string "0" here. The
            // option-level calls pass the answer id unquoted instead, which arrives as a number
            // when the id text is numeric.
            WriteAttributeValue(" ", 2678, "\'0\')", 2679, 5, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 2722, "\"", 2765, 2);
            WriteAttributeValue("", 2727, "lbl-fileupload-image_", 2727, 21, true);
#nullable restore
#line 46 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 2748, Model.questionId, 2748, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 2766, "\"", 2858, 3);
            WriteAttributeValue("", 2774, "normalActionIcon", 2774, 16, true);
            WriteAttributeValue(" ", 2790, "imageOption", 2791, 12, true);
#nullable restore
#line 46 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 2802, allowPhoto == "true" ? "cursor-pointer" : "disabled", 2803, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 2859, "\"", 2865, 0);
            EndWriteAttribute();
            // Same call as the video icon, with 'image' as the first argument and '0' for the
            // answer.
            BeginWriteAttribute("onclick", " onclick=\"", 2866, "\"", 2938, 4);
            WriteAttributeValue("", 2876, "webclient.showFileUploadModal(\'image\',", 2876, 38, true);
            WriteAttributeValue(" ", 2914, 
#nullable restore
#line 46 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                                     Model.questionId

#line default
#line hidden
#nullable disable
            , 2915, 17, false);
            WriteAttributeValue("", 2932, ",", 2932, 1, true);
            WriteAttributeValue(" ", 2933, "\'0\')", 2934, 5, true);
            EndWriteAttribute();
            // The span that holds the label closes only here. The number, text, asterisk and all
            // three icons therefore share one flex row, which justify-content-between spreads
            // across the full width with the text at one end and the icons at the other.
            WriteLiteral("></label>\r\n                </div>\r\n       \r\n            </span>\r\n             \r\n");
#nullable restore
#line 50 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
             // Additional answers are numbered by position under the parent. The loop reads Count
             // on every pass, so additionalAnswers must be non-null; an empty list renders
             // nothing.
             for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
            {

#line default
#line hidden
#nullable disable
            // Each additional answer gets its own ms-4 wrapper, and the child renders inside it.
            // Indentation therefore adds up with depth: a child of a child sits within two such
            // wrappers, each adding its margin.
            WriteLiteral("                <div class=\"ms-4\" > \r\n");
#nullable restore
#line 53 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                       // The number is stored on the child before the child is rendered, because
                       // the child prints questionNumber in its own label. The assignment changes
                       // the child object itself, so the number stays on it after this render.
                       // Parent "3" gives children "3.1", "3.2" and so on.
                       Model.additionalAnswers[cnt].questionNumber = Model.questionNumber + "." + (cnt + 1);


#line default
#line hidden
#nullable disable
            WriteLiteral("                    ");
#nullable restore
#line 54 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               // The anonymous object's property name, question, is matched by name against the
               // view component's invoke parameter, so renaming either side breaks the binding.
               // The awaited result is HTML content and is written without being encoded again.
               // Each child completes before the loop advances, so the markup keeps list order.
               Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                </div>\r\n");
#nullable restore
#line 56 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 58 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // Stays empty unless the test below finds a first selected option.
           var selectedAnswerId = "";

#line default
#line hidden
#nullable disable
            WriteLiteral("           \r\n");
#nullable restore
#line 59 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
            // Only the first entry of selectedOption counts. A null list, an empty list or a null
            // first entry leaves every radio unchecked. The key of that entry is what is matched
            // against each option below.
            if(Model.selectedOption != null && Model.selectedOption.Count > 0 && Model.selectedOption[0] != null){
                    // The radios post ans.key as their value, yet pre-selection compares this key
                    // with answerId. A stored selection therefore shows as checked only if its key
                    // holds the answer id as text, such as "5", and not the option's key text.
                    selectedAnswerId = Model.selectedOption[0].key;
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            <div");
            // ans-wrap_ plus the question id wraps the options and their dependent blocks. The
            // checkbox list uses the same id pattern.
            BeginWriteAttribute("id", " id=\"", 3963, "\"", 3994, 2);
            WriteAttributeValue("", 3968, "ans-wrap_", 3968, 9, true);
#nullable restore
#line 62 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 3977, Model.questionId, 3977, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >\r\n");
#nullable restore
#line 63 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                 // Every option must carry a non-null dependantQuestion list, because the while
                 // loop below reads its Count without a null test. Options must also be non-null.
                 // An empty options list leaves ans-wrap empty.
                 foreach (var ans in Model.options)
                {

#line default
#line hidden
#nullable disable
            // Each option is its own bordered form-check row. The option's dependent blocks are
            // written after that row closes, as siblings inside ans-wrap rather than inside the
            // row.
            WriteLiteral("                    <div class=\"form-check border-bottom pt-1\">\r\n                        <input class=\"form-check-input\" type=\"radio\"");
            BeginWriteAttribute("id", " id=\"", 4204, "\"", 4232, 2);
            // Radio ids are keyed by answer id alone, e.g. ans_radio_5. They stay unique on a page
            // only while answer ids do.
            WriteAttributeValue("", 4209, "ans_radio_", 4209, 10, true);
#nullable restore
#line 67 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 4219, ans.answerId, 4219, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 4233, "\"", 4249, 1);
#nullable restore
#line 67 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// Value is a single-part attribute. If ans.key were null, the whole value attribute would be left
// out, and a checked radio would post the browser default "on". An empty key still writes
// value="".
WriteAttributeValue("", 4241, ans.key, 4241, 8, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // All radios share the name "radio_" plus the question id, so the browser allows one
            // selection per question. The posted value is the option's key text, not its answerId.
            BeginWriteAttribute("name", " name=\"", 4250, "\"", 4280, 2);
            WriteAttributeValue("", 4257, "radio_", 4257, 6, true);
#nullable restore
#line 67 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 4263, Model.questionId, 4263, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                     ");
#nullable restore
#line 68 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                // Read-only radios are disabled rather than readonly, since readonly has no effect
                // on radio buttons. Disabled controls are also left out of a form submission.
                Write(isReadOnly == "true" ? "disabled" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" ");
#nullable restore
#line 68 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                         // A radio is checked only when its answerId,
                                                         // converted to a string, equals the key taken from
                                                         // the first selected option. Since all radios share
                                                         // one name, at most one of them can end up selected
                                                         // in the browser.
                                                         Write(selectedAnswerId == ans.answerId.ToString() ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" \r\n");
            // answerTypeId is written unquoted, so for type 1 the handler reads
            // webclient.toggleDependentQuestion(this, 1); and receives a number.
            WriteLiteral("                     onclick=\"webclient.toggleDependentQuestion(this, ");
#nullable restore
#line 70 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                         Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral(");\" >\r\n                        <label class=\"form-check-label d-flex \"");
            BeginWriteAttribute("for", " for=\"", 4572, "\"", 4605, 2);
            WriteAttributeValue("", 4578, "ans_radio_", 4578, 10, true);
            WriteAttributeValue("", 4588, Model.questionId, 4588, 17, false);
            EndWriteAttribute();
            WriteLiteral(">\r\n                            \r\n                            <div class=\"p-0 col-10\" >\r\n                                ");
            // The option's key is both the visible text and the posted value of its radio.
            Write(ans.key);
            WriteLiteral("\r\n                            </div>\r\n                            \r\n");
                        // optionId joins the question and answer ids. Question 12, answer 5 gives
                        // "12_5", which keys the option-level video and photo icons, e.g.
                        // lbl-fileupload-video_12_5.
                        var optionId = Model.questionId + "_" + ans.answerId;
            WriteLiteral("\r\n                            <div class=\"p-0 col-2 text-right\" >\r\n                                <div class=\"uploadOptions ml-3\">\r\n                                <label");
            BeginWriteAttribute("id", " id=\"", 5127, "\"", 5167, 2);
            // Option comment ids carry only the answer id, e.g. lbl-comment-radio-ans_5.
            WriteAttributeValue("", 5132, "lbl-comment-radio-ans_", 5132, 22, true);
            WriteAttributeValue("", 5154, ans.answerId, 5154, 13, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 5168, "\"", 5342, 3);
            WriteAttributeValue("", 5176, "normalActionIcon", 5176, 16, true);
            WriteAttributeValue(" ", 5192, "chatOption", 5193, 11, true);
            // Per-option permissions come from the option's validation map, not from the
            // question's properties. A null entry counts as not allowed. Any other value is
            // converted with ToString and lowercased, so only some casing of "true" enables the
            // icon.
            WriteAttributeValue(" ", 5203, ans.validation["AllowComment"] != null && ans.validation["AllowComment"].ToString().ToLower() == "true" ? "cursor-pointer" : "disabled", 5204, 138, false);
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 5343, "\"", 5349, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 5350, "\"", 5410, 3);
            WriteAttributeValue("", 5360, "webclient.showCommentModal(this,", 5360, 32, true);
            // The per-option comment modal still receives the question-level MandateComment flag.
            // Options have no comment mandate of their own in this view.
            WriteAttributeValue(" ", 5392, mandateComment, 5393, 15, false);
            WriteAttributeValue("", 5408, ");", 5408, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 5411, "\"", 5421, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                                    <label");
            BeginWriteAttribute("id", " id=\"", 5475, "\"", 5512, 2);
            WriteAttributeValue("", 5480, "lbl-fileupload-video_", 5480, 21, true);
            WriteAttributeValue("", 5501, optionId, 5501, 11, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 5513, "\"", 5684, 3);
            WriteAttributeValue("", 5521, "normalActionIcon", 5521, 16, true);
            WriteAttributeValue(" ", 5537, "videoOption", 5538, 12, true);
            WriteAttributeValue(" ", 5549, ans.validation["AllowVideo"] != null && ans.validation["AllowVideo"].ToString().ToLower() == "true" ? "cursor-pointer" : "disabled", 5550, 134, false);
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 5685, "\"", 5691, 0);
            EndWriteAttribute();
            // Option-level uploads pass the answer id where the question level passes '0'.
            // Question 12, option 5 gives webclient.showFileUploadModal('video', 12, 5).
            BeginWriteAttribute("onclick", " onclick=\"", 5692, "\"", 5774, 5);
            WriteAttributeValue("", 5702, "webclient.showFileUploadModal(\'video\',", 5702, 38, true);
            WriteAttributeValue(" ", 5740, Model.questionId, 5741, 17, false);
            WriteAttributeValue("", 5758, ",", 5758, 1, true);
            WriteAttributeValue(" ", 5759, ans.answerId, 5760, 13, false);
            WriteAttributeValue("", 5773, ")", 5773, 1, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                                    <label");
            BeginWriteAttribute("id", " id=\"", 5829, "\"", 5866, 2);
            WriteAttributeValue("", 5834, "lbl-fileupload-image_", 5834, 21, true);
            WriteAttributeValue("", 5855, optionId, 5855, 11, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 5867, "\"", 6038, 3);
            WriteAttributeValue("", 5875, "normalActionIcon", 5875, 16, true);
            WriteAttributeValue(" ", 5891, "imageOption", 5892, 12, true);
            WriteAttributeValue(" ", 5903, ans.validation["AllowPhoto"] != null && ans.validation["AllowPhoto"].ToString().ToLower() == "true" ? "cursor-pointer" : "disabled", 5904, 134, false);
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 6039, "\"", 6045, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 6046, "\"", 6128, 5);
            WriteAttributeValue("", 6056, "webclient.showFileUploadModal(\'image\',", 6056, 38, true);
            WriteAttributeValue(" ", 6094, Model.questionId, 6095, 17, false);
            WriteAttributeValue("", 6112, ",", 6112, 1, true);
            WriteAttributeValue(" ", 6113, ans.answerId, 6114, 13, false);
            WriteAttributeValue("", 6127, ")", 6127, 1, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                                </div>\r\n                            </div>\r\n                        </label>\r\n                    </div>\r\n");
#nullable restore
#line 88 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                        // Dependents of this option are written right after its radio, each in its
                        // own block.
                        var cnt = 0;

#line default
#line hidden
#nullable disable
#nullable restore
#line 89 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                         // An option with an empty list writes no dependent block, so for that
                         // option no element with a dependent_radio_ id exists on the page.
                         while (cnt < ans.dependantQuestion.Count)
                        {

#line default
#line hidden
#nullable disable
#nullable restore
#line 91 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                   // Class and id tie each block to its question and option. Question 12, option 5
                   // gives class dependent_radio_12 and id dependent_radio_12_5.
                   var ansId = "dependent_radio_" + Model.questionId + "_" + ans.answerId;

#line default
#line hidden
#nullable disable
            WriteLiteral("<div");
            BeginWriteAttribute("class", " class=\"", 6531, "\"", 6593, 4);
            // Each dependent block starts with the disable-control class, and ms-4 indents it
            // under its option.
            WriteAttributeValue("", 6539, "disable-control", 6539, 15, true);
            WriteAttributeValue(" ", 6554, "ms-4", 6555, 5, true);
            // The id is built per option, not per dependent, so every block of one option carries
            // the same id. Option 5 of question 12 with two dependents writes dependent_radio_12_5
            // twice, while the class covers all options of the question.
            WriteAttributeValue(" ", 6559, "dependent_radio_", 6560, 17, true);
#nullable restore
#line 93 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 6576, Model.questionId, 6576, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 6594, "\"", 6611, 1);
#nullable restore
#line 93 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 6599, ansId, 6599, 12, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >\r\n");
#nullable restore
#line 95 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                          // Dependent numbers use the parent number and the position within this
                          // option's list only. They restart at ".1" for every option and are not
                          // offset by the additional answers rendered above.
                          ans.dependantQuestion[cnt].questionNumber = Model.questionNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                        ");
#nullable restore
#line 96 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                   // The dependent renders as a complete question of its own type. It may be
                   // another radio list with options and dependents of its own, numbered from its
                   // new number, such as 3.1.1 under 3.1.
                   Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = ans.dependantQuestion[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        </div>\r\n");
#nullable restore
#line 98 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                  // The counter must advance after the recursive call. Moving it above the
                  // numbering step would number from ".2" and read one element past the end on the
                  // last pass.
                  cnt++;
                        }
                    }

#line default
#line hidden
#nullable disable
            // Closes ans-wrap and then the group that opened the branch, so the additional answers
            // written earlier stay inside the group.
            WriteLiteral("            </div>  \r\n            \r\n       </div>\r\n");
#nullable restore
#line 106 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if (Model.answerTypeId == "2")
    {

#line default
#line hidden
#nullable disable
            // Type 2 is a single-line text box. From here on each group carries data-answer-type
            // with the raw id, e.g. data-answer-type="2".
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            // From type 2 on, the group's name is the bare question id, so a question's group and
            // its field differ only by prefix. For question 12 the group is named 12 and the text
            // box txt_12.
            BeginWriteAttribute("name", " name=\"", 7211, "\"", 7235, 1);
#nullable restore
#line 108 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 7218, Model.questionId, 7218, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 108 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" >\r\n            <span");
            BeginWriteAttribute("for", " for=\"", 7296, "\"", 7327, 2);
            WriteAttributeValue("", 7302, "AnsText_", 7302, 8, true);
#nullable restore
#line 109 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 7310, Model.questionId, 7310, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 7328, "\"", 7388, 4);
            WriteAttributeValue("", 7336, labelColor, 7336, 14, false);
            WriteAttributeValue("  ", 7350, "w-100", 7352, 7, true);
            WriteAttributeValue(" ", 7357, "d-flex", 7358, 7, true);
            WriteAttributeValue(" ", 7364, "justify-content-between", 7365, 24, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 110 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // Unlike types 1, 3 and 27, this branch prints the number as it stands, so a question
           // numbered "0" shows "0. " before its text.
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 110 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral(" \r\n                ");
#nullable restore
#line 111 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                <div class=\"uploadOptions\" >\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 7584, "\"", 7618, 2);
            WriteAttributeValue("", 7589, "lbl-comment_", 7589, 12, true);
#nullable restore
#line 114 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 7601, Model.questionId, 7601, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 7619, "\"", 7712, 3);
            WriteAttributeValue("", 7627, "normalActionIcon", 7627, 16, true);
            WriteAttributeValue(" ", 7643, "chatOption", 7644, 11, true);
#nullable restore
#line 114 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 7654, allowComment=="true"?"cursor-pointer":"disabled", 7655, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 7713, "\"", 7719, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 7720, "\"", 7780, 3);
            WriteAttributeValue("", 7730, "webclient.showCommentModal(this,", 7730, 32, true);
            WriteAttributeValue(" ", 7762, mandateComment, 7763, 15, false);
            WriteAttributeValue("", 7778, ");", 7778, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 7781, "\"", 7791, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 7829, "\"", 7872, 2);
            WriteAttributeValue("", 7834, "lbl-fileupload-video_", 7834, 21, true);
#nullable restore
#line 115 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 7855, Model.questionId, 7855, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 7873, "\"", 7965, 3);
            WriteAttributeValue("", 7881, "normalActionIcon", 7881, 16, true);
            WriteAttributeValue(" ", 7897, "videoOption", 7898, 12, true);
#nullable restore
#line 115 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 7909, allowVideo=="true"?"cursor-pointer":"disabled", 7910, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 7966, "\"", 7972, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 7973, "\"", 8045, 4);
            WriteAttributeValue("", 7983, "webclient.showFileUploadModal(\'video\',", 7983, 38, true);
            WriteAttributeValue(" ", 8021, 
#nullable restore
#line 115 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                         Model.questionId

#line default
#line hidden
#nullable disable
            , 8022, 17, false);
            WriteAttributeValue("", 8039, ",", 8039, 1, true);
            WriteAttributeValue(" ", 8040, "\'0\')", 8041, 5, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 8084, "\"", 8127, 2);
            WriteAttributeValue("", 8089, "lbl-fileupload-image_", 8089, 21, true);
#nullable restore
#line 116 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 8110, Model.questionId, 8110, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 8128, "\"", 8220, 3);
            WriteAttributeValue("", 8136, "normalActionIcon", 8136, 16, true);
            WriteAttributeValue(" ", 8152, "imageOption", 8153, 12, true);
#nullable restore
#line 116 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 8164, allowPhoto=="true"?"cursor-pointer":"disabled", 8165, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 8221, "\"", 8227, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 8228, "\"", 8300, 4);
            WriteAttributeValue("", 8238, "webclient.showFileUploadModal(\'image\',", 8238, 38, true);
            WriteAttributeValue(" ", 8276, 
#nullable restore
#line 116 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                        Model.questionId

#line default
#line hidden
#nullable disable
            , 8277, 17, false);
            WriteAttributeValue("", 8294, ",", 8294, 1, true);
            WriteAttributeValue(" ", 8295, "\'0\')", 8296, 5, true);
            EndWriteAttribute();
            // The text box gets no value attribute, so it always starts empty and the counter's
            // initial 0 matches it.
            WriteLiteral(" ></label>  \r\n                </div>\r\n            </span>\r\n                   \r\n           <input type=\"text\" class=\"form-control form-control-sm \"");
            // Name and id are both txt_ plus the question id, so question 12 posts its text under
            // txt_12. The text box and its counter span_txt_12 are linked only by that shared
            // suffix.
            BeginWriteAttribute("name", " name=\"", 8448, "\"", 8476, 2);
            WriteAttributeValue("", 8455, "txt_", 8455, 4, true);
#nullable restore
#line 120 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 8459, Model.questionId, 8459, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 8477, "\"", 8503, 2);
            WriteAttributeValue("", 8482, "txt_", 8482, 4, true);
#nullable restore
#line 120 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 8486, Model.questionId, 8486, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" \r\n                       ");
#nullable restore
#line 121 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                  // readonly keeps the text visible and included in a form post. The radios and
                  // checkboxes use disabled instead.
                  Write(isReadOnly == "true" ? "readonly" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" maxlength=\"");
#nullable restore
#line 121 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                     // With MaxCharAnsTextBox absent or "0" this writes
                                                     // maxlength="", which browsers treat as no length
                                                     // limit.
                                                     Write(ansTypeTxt);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" >\r\n           <small class=\"form-text text-muted text-right\">\r\n                <span");
            BeginWriteAttribute("id", " id=\"", 8687, "\"", 8718, 2);
            WriteAttributeValue("", 8692, "span_txt_", 8692, 9, true);
#nullable restore
#line 123 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 8701, Model.questionId, 8701, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // span_txt_ plus the question id holds the character count. It starts at 0 because the
            // field starts empty, and ansTypeTxt after the slash is the limit.
            WriteLiteral(">0</span> / ");
#nullable restore
#line 123 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                               Write(ansTypeTxt);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n           </small>                    \r\n        </div>\r\n");
#nullable restore
#line 126 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         // Additional answers of a text question follow the closed group rather than sitting
         // inside it as in the radio list.
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >  \r\n");
#nullable restore
#line 129 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               // jobNumber is only the parent's number. Under parent "3" the children become
               // "3.1", "3.2" and so on.
               var jobNumber = Model.questionNumber;
               // The number is rebuilt from the parent's on every render and overwrites whatever
               // the child carried. With parent "2", the third additional answer becomes "2.3". A
               // parent with an empty or null number gives children ".1", ".2" and so on.
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("            ");
#nullable restore
#line 130 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
       Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 132 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 136 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if (Model.answerTypeId == "3" || Model.answerTypeId == "27")
    {
        // cnt mirrors the foreach position over Model.options in the dependents section below. It
        // starts at -1 and is incremented at the top of each pass, so it is 0 on the first pass.
        // With three options it takes 0, 1 and 2 and never reaches Count.
        int cnt = -1;

#line default
#line hidden
#nullable disable
            // Types 3 and 27 share the drop-down markup and differ only in the text shown for each
            // option.
            WriteLiteral("    <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            // For type 27 the group carries data-answer-type="27" and the select's handler
            // receives 27. These, together with the option text, are the only differences from
            // type 3 in the written markup.
            BeginWriteAttribute("name", " name=\"", 9449, "\"", 9473, 1);
#nullable restore
#line 138 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 9456, Model.questionId, 9456, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 138 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n        <span");
            BeginWriteAttribute("for", " for=\"", 9529, "\"", 9560, 2);
            WriteAttributeValue("", 9535, "ans_ddl_", 9535, 8, true);
#nullable restore
#line 139 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 9543, Model.questionId, 9543, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 9561, "\"", 9621, 4);
            WriteAttributeValue("", 9569, labelColor, 9569, 14, false);
            WriteAttributeValue("  ", 9583, "w-100", 9585, 7, true);
            WriteAttributeValue(" ", 9590, "d-flex", 9591, 7, true);
            WriteAttributeValue(" ", 9597, "justify-content-between", 9598, 24, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n            ");
#nullable restore
#line 140 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
       // Only this branch and the radio list hide a "0" number; all other branches print it. Both
       // still write the ". " after it.
       Write(Model.questionNumber == "0" ? "" : Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 140 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                              Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            ");
#nullable restore
#line 141 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
       Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n            <div class=\"uploadOptions\" >\r\n                <label");
            BeginWriteAttribute("id", " id=\"", 9839, "\"", 9873, 2);
            WriteAttributeValue("", 9844, "lbl-comment_", 9844, 12, true);
#nullable restore
#line 144 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 9856, Model.questionId, 9856, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 9874, "\"", 9967, 3);
            WriteAttributeValue("", 9882, "normalActionIcon", 9882, 16, true);
            WriteAttributeValue(" ", 9898, "chatOption", 9899, 11, true);
#nullable restore
#line 144 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 9909, allowComment=="true"?"cursor-pointer":"disabled", 9910, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 9968, "\"", 9974, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 9975, "\"", 10035, 3);
            WriteAttributeValue("", 9985, "webclient.showCommentModal(this,", 9985, 32, true);
            WriteAttributeValue(" ", 10017, mandateComment, 10018, 15, false);
            WriteAttributeValue("", 10033, ");", 10033, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 10036, "\"", 10046, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                <label");
            BeginWriteAttribute("id", " id=\"", 10080, "\"", 10123, 2);
            WriteAttributeValue("", 10085, "lbl-fileupload-video_", 10085, 21, true);
#nullable restore
#line 145 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 10106, Model.questionId, 10106, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 10124, "\"", 10216, 3);
            WriteAttributeValue("", 10132, "normalActionIcon", 10132, 16, true);
            WriteAttributeValue(" ", 10148, "videoOption", 10149, 12, true);
#nullable restore
#line 145 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 10160, allowVideo=="true"?"cursor-pointer":"disabled", 10161, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 10217, "\"", 10223, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 10224, "\"", 10296, 4);
            WriteAttributeValue("", 10234, "webclient.showFileUploadModal(\'video\',", 10234, 38, true);
            WriteAttributeValue(" ", 10272, 
#nullable restore
#line 145 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                          Model.questionId

#line default
#line hidden
#nullable disable
            , 10273, 17, false);
            WriteAttributeValue("", 10290, ",", 10290, 1, true);
            WriteAttributeValue(" ", 10291, "\'0\')", 10292, 5, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                <label");
            BeginWriteAttribute("id", " id=\"", 10331, "\"", 10374, 2);
            WriteAttributeValue("", 10336, "lbl-fileupload-image_", 10336, 21, true);
#nullable restore
#line 146 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 10357, Model.questionId, 10357, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 10375, "\"", 10467, 3);
            WriteAttributeValue("", 10383, "normalActionIcon", 10383, 16, true);
            WriteAttributeValue(" ", 10399, "imageOption", 10400, 12, true);
#nullable restore
#line 146 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 10411, allowPhoto=="true"?"cursor-pointer":"disabled", 10412, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 10468, "\"", 10474, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 10475, "\"", 10547, 4);
            WriteAttributeValue("", 10485, "webclient.showFileUploadModal(\'image\',", 10485, 38, true);
            WriteAttributeValue(" ", 10523, 
#nullable restore
#line 146 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                       Model.questionId

#line default
#line hidden
#nullable disable
            , 10524, 17, false);
            WriteAttributeValue("", 10541, ",", 10541, 1, true);
            WriteAttributeValue(" ", 10542, "\'0\')", 10543, 5, true);
            EndWriteAttribute();
            // The select is named and identified by "ddl_" plus the question id. Changing it calls
            // toggleDependentQuestion with the raw type id, e.g. (this, 27).
            WriteLiteral(" ></label>  \r\n            </div>\r\n        </span>\r\n       \r\n        <select class=\"form-select \"");
            BeginWriteAttribute("name", " name=\"", 10644, "\"", 10672, 2);
            WriteAttributeValue("", 10651, "ddl_", 10651, 4, true);
#nullable restore
#line 150 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 10655, Model.questionId, 10655, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 10673, "\"", 10699, 2);
            WriteAttributeValue("", 10678, "ddl_", 10678, 4, true);
#nullable restore
#line 150 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 10682, Model.questionId, 10682, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                ");
#nullable restore
#line 151 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // A read-only drop-down is disabled, so, like read-only radios and checkboxes, its
           // choice is not part of a form post. Read-only text, date and time fields use readonly
           // instead and are posted.
           Write(isReadOnly == "true" ? "disabled" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" onchange=\"webclient.toggleDependentQuestion(this, ");
#nullable restore
#line 151 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                              Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral(");\" >\r\n               \r\n");
#nullable restore
#line 153 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                 // The "- SELECT -" entry, with an empty value, is written only when options
                 // exist. With none, the select is rendered with no entries at all.
                 if (Model.options.Count > 0)
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <option");
            BeginWriteAttribute("value", " value=\"", 10933, "\"", 10941, 0);
            EndWriteAttribute();
            // No option is marked selected, so the browser starts on this first entry. An
            // untouched, enabled select posts ddl_ plus the question id with an empty value.
            WriteLiteral(" >- SELECT -</option> \r\n");
#nullable restore
#line 155 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                    // Both variants post the option's value and carry answerId in a key attribute.
                    // Type 27 shows the value as the visible text; every other type shows the key.
                    if (Model.answerTypeId == "27")
                    {
                        // Neither variant applies a pre-selection. Unlike the radio list, this
                        // branch never reads selectedOption, so a saved choice is not shown as
                        // selected by this markup.
                        for (int i = 0; i < Model.options.Count; i++)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <option");
            BeginWriteAttribute("key", " key=\"", 11146, "\"", 11180, 1);
#nullable restore
#line 160 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// key is not a standard option attribute; it only carries the answer id in the markup. As a
// single-part attribute, it would be left out if answerId were null.
WriteAttributeValue("", 11152, Model.options[i].answerId, 11152, 28, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 11181, "\"", 11214, 1);
#nullable restore
#line 160 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// For type 27 the value and the visible text come from the same field. If that field were null,
// the value attribute would be dropped and the browser would post the option's text, which would
// then also be empty.
WriteAttributeValue("", 11189, Model.options[i].value, 11189, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >");
#nullable restore
#line 160 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                         Write(Model.options[i].value);

#line default
#line hidden
#nullable disable
            WriteLiteral("</option>                        \r\n");
#nullable restore
#line 161 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                        }
                    }
                    else
                    {
                        // This branch is taken for type 3. The inner test reads answerTypeId again
                        // rather than a flag from the outer test. Any id added to the outer
                        // condition therefore falls through to this key-text variant unless it is
                        // also named here.
                        for (int i = 0; i < Model.options.Count; i++)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <option");
            BeginWriteAttribute("key", " key=\"", 11452, "\"", 11486, 1);
#nullable restore
#line 165 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 11458, Model.options[i].answerId, 11458, 28, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 11487, "\"", 11520, 1);
#nullable restore
#line 165 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// A null value drops the value attribute, and the browser then posts the option's visible text,
// which for type 3 is the key.
WriteAttributeValue("", 11495, Model.options[i].value, 11495, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >");
#nullable restore
#line 165 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                        Write(Model.options[i].key);

#line default
#line hidden
#nullable disable
            WriteLiteral("</option>                        \r\n");
#nullable restore
#line 166 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                        }
                    }
                }

#line default
#line hidden
#nullable disable
            // Dependents of drop-down options are written after the select's group has closed, all
            // inside one ddl_dependent_ container for the question. The radio and checkbox lists
            // instead place them under each option.
            WriteLiteral("        </select> \r\n        \r\n    </div>\r\n");
            WriteLiteral("    <div");
            BeginWriteAttribute("id", " id=\"", 11690, "\"", 11726, 2);
            WriteAttributeValue("", 11695, "ddl_dependent_", 11695, 14, true);
#nullable restore
#line 175 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 11709, Model.questionId, 11709, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 176 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        foreach (var ans in Model.options)
        {
        
            // Incrementing before the null test keeps cnt in step with the foreach even for
            // options whose dependent list is null and skipped. Moving it inside the test would
            // make later options read an earlier option's list.
            cnt++;
            // Model.options[cnt] is the same element as ans while cnt tracks the loop. A null
            // dependent list is skipped here. The radio and checkbox branches have no such test.
            if (Model.options[cnt].dependantQuestion != null) { 
                // Numbering restarts for each option here as well. If option A holds two
                // dependents and option B one, question 3 writes A's blocks as 3.1 and 3.2, then
                // B's single block as 3.1 again.
                for (int i = 0; i < Model.options[cnt].dependantQuestion.Count; i++)
                {
                    // Question 12, option 5 gives class dependent_ddl_12 and id
                    // dependent_ddl_12_5.
                    var ansId = "dependent_ddl_" + Model.questionId + "_" + ans.answerId;

#line default
#line hidden
#nullable disable
            WriteLiteral("<div");
            BeginWriteAttribute("class", " class=\"", 12124, "\"", 12184, 4);
            WriteAttributeValue("", 12132, "disable-control", 12132, 15, true);
            WriteAttributeValue(" ", 12147, "ms-4", 12148, 5, true);
            WriteAttributeValue(" ", 12152, "dependent_ddl_", 12153, 15, true);
#nullable restore
#line 182 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 12167, Model.questionId, 12167, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 12185, "\"", 12202, 1);
#nullable restore
#line 182 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 12190, ansId, 12190, 12, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >\r\n");
#nullable restore
#line 184 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                         // Numbering goes through ans, but the render call below goes through
                         // Model.options[cnt]. They reach the same object only while cnt stays in
                         // step with the foreach. Any filtering, skipping or reordering of this
                         // loop has to change both together, or a child would be numbered under
                         // one option and rendered under another.
                         ans.dependantQuestion[i].questionNumber = Model.questionNumber + "." + (i + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                        ");
#nullable restore
#line 185 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.options[cnt].dependantQuestion[i]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                    </div>\r\n");
#nullable restore
#line 187 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                }
            }
        }

#line default
#line hidden
#nullable disable
            // The container is written even when no option has dependents, leaving an empty div
            // whose id is ddl_dependent_ plus the question id.
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 192 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
     // Additional answers of a drop-down follow its dependents container and are numbered from
     // ".1" like the dependents.
     for (int i = 0; i < Model.additionalAnswers.Count; i++)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <div class=\"ms-4\" >\r\n");
#nullable restore
#line 194 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
              var jobNumber = Model.questionNumber;
              // Additional answers and dependents are numbered independently, so their numbers can
              // coincide. Question 3 with one dependent and one additional answer writes two
              // children both numbered 3.1.
              Model.additionalAnswers[i].questionNumber = jobNumber + "." + (i + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("            ");
#nullable restore
#line 195 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
       Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[i]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </div>\r\n");
#nullable restore
#line 197 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 200 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if (Model.answerTypeId == "4" )
    {

#line default
#line hidden
#nullable disable
            // Type 4 is a checkbox list. It shares the option, icon and dependent layout of the
            // radio list but posts every checked box, and nothing is pre-checked here.
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            BeginWriteAttribute("name", " name=\"", 13153, "\"", 13177, 1);
#nullable restore
#line 202 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 13160, Model.questionId, 13160, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 202 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n           \r\n            <span");
            BeginWriteAttribute("class", " class=\"", 13250, "\"", 13310, 4);
            WriteAttributeValue("", 13258, labelColor, 13258, 14, false);
            WriteAttributeValue("  ", 13272, "w-100", 13274, 7, true);
            WriteAttributeValue(" ", 13279, "d-flex", 13280, 7, true);
            WriteAttributeValue(" ", 13286, "justify-content-between", 13287, 24, true);
            EndWriteAttribute();
            // The checkbox group takes the usual name and data-answer-type. Its label span carries
            // an id, checkbox_ plus the question id, where the other branches write a for value or
            // nothing.
            BeginWriteAttribute("id", " id=\"", 13311, "\"", 13342, 2);
            WriteAttributeValue("", 13316, "checkbox_", 13316, 9, true);
#nullable restore
#line 203 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 13325, Model.questionId, 13325, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 204 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 204 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 205 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                    \r\n                <div class=\"uploadOptions\" >\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 13557, "\"", 13591, 2);
            WriteAttributeValue("", 13562, "lbl-comment_", 13562, 12, true);
#nullable restore
#line 208 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 13574, Model.questionId, 13574, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 13592, "\"", 13685, 3);
            WriteAttributeValue("", 13600, "normalActionIcon", 13600, 16, true);
            WriteAttributeValue(" ", 13616, "chatOption", 13617, 11, true);
#nullable restore
#line 208 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 13627, allowComment=="true"?"cursor-pointer":"disabled", 13628, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 13686, "\"", 13692, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 13693, "\"", 13753, 3);
            WriteAttributeValue("", 13703, "webclient.showCommentModal(this,", 13703, 32, true);
            WriteAttributeValue(" ", 13735, mandateComment, 13736, 15, false);
            WriteAttributeValue("", 13751, ");", 13751, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 13754, "\"", 13764, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 13802, "\"", 13845, 2);
            WriteAttributeValue("", 13807, "lbl-fileupload-video_", 13807, 21, true);
#nullable restore
#line 209 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 13828, Model.questionId, 13828, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 13846, "\"", 13939, 3);
            WriteAttributeValue("", 13854, "normalActionIcon", 13854, 16, true);
            WriteAttributeValue(" ", 13870, "videoOption", 13871, 12, true);
#nullable restore
#line 209 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 13882, allowVideo=="true"?" cursor-pointer":"disabled", 13883, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 13940, "\"", 13946, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 13947, "\"", 14019, 4);
            WriteAttributeValue("", 13957, "webclient.showFileUploadModal(\'video\',", 13957, 38, true);
            WriteAttributeValue(" ", 13995, 
#nullable restore
#line 209 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                         Model.questionId

#line default
#line hidden
#nullable disable
            , 13996, 17, false);
            WriteAttributeValue("", 14013, ",", 14013, 1, true);
            WriteAttributeValue(" ", 14014, "\'0\')", 14015, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 14057, "\"", 14100, 2);
            WriteAttributeValue("", 14062, "lbl-fileupload-image_", 14062, 21, true);
#nullable restore
#line 210 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 14083, Model.questionId, 14083, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 14101, "\"", 14194, 3);
            WriteAttributeValue("", 14109, "normalActionIcon", 14109, 16, true);
            WriteAttributeValue(" ", 14125, "imageOption", 14126, 12, true);
#nullable restore
#line 210 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 14137, allowPhoto=="true"?" cursor-pointer":"disabled", 14138, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 14195, "\"", 14201, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 14202, "\"", 14274, 4);
            WriteAttributeValue("", 14212, "webclient.showFileUploadModal(\'image\',", 14212, 38, true);
            WriteAttributeValue(" ", 14250, 
#nullable restore
#line 210 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                        Model.questionId

#line default
#line hidden
#nullable disable
            , 14251, 17, false);
            WriteAttributeValue("", 14268, ",", 14268, 1, true);
            WriteAttributeValue(" ", 14269, "\'0\')", 14270, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                </div>\r\n            </span>   \r\n\r\n           <div");
            BeginWriteAttribute("id", " id=\"", 14351, "\"", 14382, 2);
            WriteAttributeValue("", 14356, "ans-wrap_", 14356, 9, true);
#nullable restore
#line 214 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 14365, Model.questionId, 14365, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >\r\n");
#nullable restore
#line 215 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                 foreach (var ans in Model.options)
                {

#line default
#line hidden
#nullable disable
            // All checkboxes share the name "checkbox_" plus the question id, so a form post
            // repeats that name once for each checked box. Each carries the option's key text as
            // its value.
            WriteLiteral("                    <div class=\"form-check border-bottom pt-1\" >\r\n                        <input type=\"checkbox\" class=\"ml-0 form-check-input\"");
            BeginWriteAttribute("name", " name=\"", 14601, "\"", 14634, 2);
            WriteAttributeValue("", 14608, "checkbox_", 14608, 9, true);
#nullable restore
#line 217 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 14617, Model.questionId, 14617, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 14635, "\"", 14651, 1);
#nullable restore
#line 217 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// As with the radios, value is single-part: a null key would drop the attribute, and a checked box
// would then post "on" under the shared name.
WriteAttributeValue("", 14643, ans.key, 14643, 8, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 14652, "\"", 14683, 2);
            WriteAttributeValue("", 14657, "ans_checkbox_", 14657, 13, true);
#nullable restore
#line 217 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// Checkbox input ids use ans_checkbox_ plus the answer id, a different prefix from the radios'
// ans_radio_. Inputs of the two list types therefore never share an id, even when their answer ids
// are equal.
WriteAttributeValue("", 14670, ans.answerId, 14670, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 217 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                    // disabled rather than readonly, for the same reason
                                                                                    // as the radios. A read-only question's checked
                                                                                    // boxes are therefore not part of a form post.
                                                                                    Write(isReadOnly == "true" ? "disabled" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
            WriteLiteral("                       onclick=\"webclient.toggleDependentQuestion(this, ");
#nullable restore
#line 219 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                // The handler receives 4 here. A checkbox fires
                                                                                                // click both when checked and when unchecked, so
                                                                                                // toggleDependentQuestion runs on either change.
                                                                                                Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral(");\">\r\n                        <label class=\"ml-3 form-check-label d-flex \"");
            BeginWriteAttribute("for", " for=\"", 14893, "\"", 14925, 2);
            WriteAttributeValue("", 14899, "ans-checkbox_", 14899, 13, true);
            WriteAttributeValue("", 14912, ans.answerId, 14912, 13, false);
            EndWriteAttribute();
            WriteLiteral(">\r\n                            \r\n                            <div class=\"p-0 col-10\" >\r\n                                ");
            // The key is both the visible label text and the posted value, so two options with
            // equal keys post identical values.
            Write(ans.key);
            WriteLiteral("\r\n                            </div>\r\n                            \r\n");
                                // Same question_answer suffix as in the radio list, e.g. "12_5",
                                // so option icons never share an id with the question-level ones.
                                var optionId = Model.questionId + "_" + ans.answerId;
            WriteLiteral("\r\n                             <div class=\"p-0 col-2 text-right\" >\r\n                                <div class=\"uploadOptions ml-3\">\r\n                                    <label");
            BeginWriteAttribute("id", " id=\"", 15452, "\"", 15495, 2);
            // The checkbox prefix differs from the radio one, so a radio option and a checkbox
            // option with the same answer id still get distinct comment ids.
            WriteAttributeValue("", 15457, "lbl-comment-checkbox-ans_", 15457, 25, true);
            WriteAttributeValue("", 15482, ans.answerId, 15482, 13, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 15496, "\"", 15670, 3);
            WriteAttributeValue("", 15504, "normalActionIcon", 15504, 16, true);
            WriteAttributeValue(" ", 15520, "chatOption", 15521, 11, true);
            WriteAttributeValue(" ", 15531, ans.validation["AllowComment"] != null && ans.validation["AllowComment"].ToString().ToLower() == "true" ? "cursor-pointer" : "disabled", 15532, 138, false);
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 15671, "\"", 15677, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 15678, "\"", 15738, 3);
            WriteAttributeValue("", 15688, "webclient.showCommentModal(this,", 15688, 32, true);
            WriteAttributeValue(" ", 15720, mandateComment, 15721, 15, false);
            WriteAttributeValue("", 15736, ");", 15736, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 15739, "\"", 15749, 0);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                                    <label");
            BeginWriteAttribute("id", " id=\"", 15804, "\"", 15841, 2);
            WriteAttributeValue("", 15809, "lbl-fileupload-video_", 15809, 21, true);
            WriteAttributeValue("", 15830, optionId, 15830, 11, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 15842, "\"", 16013, 3);
            WriteAttributeValue("", 15850, "normalActionIcon", 15850, 16, true);
            WriteAttributeValue(" ", 15866, "videoOption", 15867, 12, true);
            WriteAttributeValue(" ", 15878, ans.validation["AllowVideo"] != null && ans.validation["AllowVideo"].ToString().ToLower() == "true" ? "cursor-pointer" : "disabled", 15879, 134, false);
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 16014, "\"", 16020, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 16021, "\"", 16103, 5);
            WriteAttributeValue("", 16031, "webclient.showFileUploadModal(\'video\',", 16031, 38, true);
            WriteAttributeValue(" ", 16069, Model.questionId, 16070, 17, false);
            WriteAttributeValue("", 16087, ",", 16087, 1, true);
            // Checkbox options call the same upload modal with the same arguments as radio
            // options, the question id and then the answer id. Those arguments alone therefore do
            // not show which kind of list the option belongs to.
            WriteAttributeValue(" ", 16088, ans.answerId, 16089, 13, false);
            WriteAttributeValue("", 16102, ")", 16102, 1, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                                    <label");
            BeginWriteAttribute("id", " id=\"", 16158, "\"", 16195, 2);
            WriteAttributeValue("", 16163, "lbl-fileupload-image_", 16163, 21, true);
            WriteAttributeValue("", 16184, optionId, 16184, 11, false);
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 16196, "\"", 16367, 3);
            WriteAttributeValue("", 16204, "normalActionIcon", 16204, 16, true);
            WriteAttributeValue(" ", 16220, "imageOption", 16221, 12, true);
            WriteAttributeValue(" ", 16232, ans.validation["AllowPhoto"] != null && ans.validation["AllowPhoto"].ToString().ToLower() == "true" ? "cursor-pointer" : "disabled", 16233, 134, false);
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 16368, "\"", 16374, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 16375, "\"", 16457, 5);
            WriteAttributeValue("", 16385, "webclient.showFileUploadModal(\'image\',", 16385, 38, true);
            WriteAttributeValue(" ", 16423, Model.questionId, 16424, 17, false);
            WriteAttributeValue("", 16441, ",", 16441, 1, true);
            WriteAttributeValue(" ", 16442, ans.answerId, 16443, 13, false);
            WriteAttributeValue("", 16456, ")", 16456, 1, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                                </div>\r\n                            </div>\r\n\r\n                        </label>                        \r\n                    </div>\r\n");
#nullable restore
#line 259 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                        // Same per-option dependent loop as the radio list, restarting for every
                        // option.
                        var cnt = 0;

#line default
#line hidden
#nullable disable
#nullable restore
#line 260 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                         // Dependents of every option are written on each render, whether or not
                         // the box is checked. This markup does not hide any of them by itself.
                         while (cnt < ans.dependantQuestion.Count)
                        {

#line default
#line hidden
#nullable disable
#nullable restore
#line 262 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                    // Question 12, option 5 gives class dependent_checkbox_12 and id
                    // dependent_checkbox_12_5.
                    var ansId = "dependent_checkbox_" + Model.questionId + "_" + ans.answerId;

#line default
#line hidden
#nullable disable
            WriteLiteral("<div");
            BeginWriteAttribute("class", " class=\"", 16876, "\"", 16941, 4);
            WriteAttributeValue("", 16884, "disable-control", 16884, 15, true);
            WriteAttributeValue(" ", 16899, "ms-4", 16900, 5, true);
            WriteAttributeValue(" ", 16904, "dependent_checkbox_", 16905, 20, true);
#nullable restore
#line 264 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 16924, Model.questionId, 16924, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 16942, "\"", 16959, 1);
#nullable restore
#line 264 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 16947, ansId, 16947, 12, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 266 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                          // Restarts at ".1" for each option, as in the radio list. Question "4"
                          // gives "4.1", "4.2" under every option that has dependents.
                          ans.dependantQuestion[cnt].questionNumber = Model.questionNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                        ");
#nullable restore
#line 267 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                   Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = ans.dependantQuestion[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                        </div>\r\n");
#nullable restore
#line 269 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                  
                            // Advances after the child is rendered, for the same reason as in the
                            // radio list. Moving it earlier shifts every number and overruns the
                            // list.
                            cnt++;
                        }
                    }

#line default
#line hidden
#nullable disable
            // The required-selection message is always written. Bootstrap's invalid-tooltip class
            // keeps it hidden until the validation state of its container shows it. Its id is
            // checkbox-error-required- plus the question id.
            WriteLiteral("            </div>\r\n        \r\n           <div");
            BeginWriteAttribute("id", " id=\"", 17404, "\"", 17450, 2);
            WriteAttributeValue("", 17409, "checkbox-error-required-", 17409, 24, true);
#nullable restore
#line 278 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 17433, Model.questionId, 17433, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The message text is fixed English in the markup, unlike the column headers of types
            // 18 and 26, which go through the localization helper.
            WriteLiteral(" class=\"invalid-tooltip\">\r\n                Please select at least one option.\r\n            </div>\r\n\r\n        </div>\r\n");
#nullable restore
#line 283 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         // As in the text branch, additional answers follow the closed checkbox group, below the
         // required-selection message. The radio list instead keeps them inside its group.
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >\r\n");
#nullable restore
#line 286 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               var jobNumber = Model.questionNumber;
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                ");
#nullable restore
#line 287 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 289 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 292 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "9")
    {

#line default
#line hidden
#nullable disable
            // Type 9 is a multi-line text area. It shares the length limit and counter rules of
            // the type 2 text box and uses the same txt_ and span_txt_ prefixes.
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            BeginWriteAttribute("name", " name=\"", 18172, "\"", 18196, 1);
#nullable restore
#line 294 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 18179, Model.questionId, 18179, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 294 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n            <span");
            // Unlike type 2, the text area's label span gets no for value; it carries only
            // labelColor and the layout classes.
            BeginWriteAttribute("class", " class=\"", 18256, "\"", 18316, 4);
            WriteAttributeValue("", 18264, labelColor, 18264, 14, false);
            WriteAttributeValue("  ", 18278, "w-100", 18280, 7, true);
            WriteAttributeValue(" ", 18285, "d-flex", 18286, 7, true);
            WriteAttributeValue(" ", 18292, "justify-content-between", 18293, 24, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 295 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 295 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 296 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                <div class=\"uploadOptions\" >\r\n                <label");
            BeginWriteAttribute("id", " id=\"", 18507, "\"", 18541, 2);
            WriteAttributeValue("", 18512, "lbl-comment_", 18512, 12, true);
#nullable restore
#line 299 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 18524, Model.questionId, 18524, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 18542, "\"", 18635, 3);
            WriteAttributeValue("", 18550, "normalActionIcon", 18550, 16, true);
            WriteAttributeValue(" ", 18566, "chatOption", 18567, 11, true);
#nullable restore
#line 299 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 18577, allowComment=="true"?"cursor-pointer":"disabled", 18578, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 18636, "\"", 18642, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 18643, "\"", 18703, 3);
            WriteAttributeValue("", 18653, "webclient.showCommentModal(this,", 18653, 32, true);
            WriteAttributeValue(" ", 18685, mandateComment, 18686, 15, false);
            WriteAttributeValue("", 18701, ");", 18701, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 18704, "\"", 18714, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 18752, "\"", 18795, 2);
            WriteAttributeValue("", 18757, "lbl-fileupload-video_", 18757, 21, true);
#nullable restore
#line 300 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 18778, Model.questionId, 18778, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 18796, "\"", 18888, 3);
            WriteAttributeValue("", 18804, "normalActionIcon", 18804, 16, true);
            WriteAttributeValue(" ", 18820, "videoOption", 18821, 12, true);
#nullable restore
#line 300 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 18832, allowVideo=="true"?"cursor-pointer":"disabled", 18833, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 18889, "\"", 18895, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 18896, "\"", 18968, 4);
            WriteAttributeValue("", 18906, "webclient.showFileUploadModal(\'video\',", 18906, 38, true);
            WriteAttributeValue(" ", 18944, 
#nullable restore
#line 300 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                     Model.questionId

#line default
#line hidden
#nullable disable
            , 18945, 17, false);
            WriteAttributeValue("", 18962, ",", 18962, 1, true);
            WriteAttributeValue(" ", 18963, "\'0\')", 18964, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 19006, "\"", 19049, 2);
            WriteAttributeValue("", 19011, "lbl-fileupload-image_", 19011, 21, true);
#nullable restore
#line 301 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 19032, Model.questionId, 19032, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 19050, "\"", 19142, 3);
            WriteAttributeValue("", 19058, "normalActionIcon", 19058, 16, true);
            WriteAttributeValue(" ", 19074, "imageOption", 19075, 12, true);
#nullable restore
#line 301 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 19086, allowPhoto=="true"?"cursor-pointer":"disabled", 19087, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 19143, "\"", 19149, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 19150, "\"", 19222, 4);
            WriteAttributeValue("", 19160, "webclient.showFileUploadModal(\'image\',", 19160, 38, true);
            WriteAttributeValue(" ", 19198, 
#nullable restore
#line 301 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                    Model.questionId

#line default
#line hidden
#nullable disable
            , 19199, 17, false);
            WriteAttributeValue("", 19216, ",", 19216, 1, true);
            WriteAttributeValue(" ", 19217, "\'0\')", 19218, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                </div>\r\n            </span>\r\n          \r\n");
#nullable restore
#line 304 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
             // Two TextArea calls are needed because the attribute object is an anonymous type, in
             // which the readonly member is either present or absent. Both calls keep the same
             // name, class and maxlength.
             if (isReadOnly == "true")
            {

#line default
#line hidden
#nullable disable
#nullable restore
#line 305 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // The arguments are the field name txt_ plus the question id, an empty initial value, 3
           // rows and 60 columns.
           Write(Html.TextArea("txt_" +Model.questionId, "", 3, 60, (object) new {@readonly="readonly",@class="form-control form-control-sm",maxlength=ansTypeTxt,name="txt_" + Model.questionId}));

#line default
#line hidden
#nullable disable
#nullable restore
#line 306 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
#nullable restore
#line 308 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // The helper writes rows="3" and cols="60" and derives the element id from the name.
           // For question 12 the text area is txt_12 by both name and id, matching the counter
           // span_txt_12 below.
           Write(Html.TextArea("txt_" +Model.questionId, "", 3, 60, (object) new {@class="form-control form-control-sm",maxlength=ansTypeTxt,name="txt_" + Model.questionId}));

#line default
#line hidden
#nullable disable
#nullable restore
#line 309 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
            }

#line default
#line hidden
#nullable disable
            // The counter reads 0 because the text area is always written with an empty value.
            WriteLiteral("            \r\n            <small class=\"form-text text-muted text-right\">\r\n                <span");
            BeginWriteAttribute("id", " id=\"", 19856, "\"", 19887, 2);
            WriteAttributeValue("", 19861, "span_txt_", 19861, 9, true);
#nullable restore
#line 311 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 19870, Model.questionId, 19870, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">0</span> / ");
#nullable restore
#line 311 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                               Write(ansTypeTxt);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </small> \r\n        </div>\r\n");
#nullable restore
#line 314 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
       {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >\r\n");
#nullable restore
#line 317 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               var jobNumber = Model.questionNumber;
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                ");
#nullable restore
#line 318 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 320 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 323 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "10")
    {

#line default
#line hidden
#nullable disable
            // Type 10 is a date field. Types 12, 13 and 30 repeat this markup for time and
            // date-time, with the prefixes time_ and datetime_ and matching classes.
            WriteLiteral("         <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            BeginWriteAttribute("name", " name=\"", 20553, "\"", 20577, 1);
#nullable restore
#line 325 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 20560, Model.questionId, 20560, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 325 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n            <span");
            BeginWriteAttribute("class", " class=\"", 20637, "\"", 20697, 4);
            WriteAttributeValue("", 20645, labelColor, 20645, 14, false);
            WriteAttributeValue("  ", 20659, "w-100", 20661, 7, true);
            WriteAttributeValue(" ", 20666, "d-flex", 20667, 7, true);
            WriteAttributeValue(" ", 20673, "justify-content-between", 20674, 24, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 326 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 326 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 327 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                <div class=\"uploadOptions\" >\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 20892, "\"", 20926, 2);
            WriteAttributeValue("", 20897, "lbl-comment_", 20897, 12, true);
#nullable restore
#line 330 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 20909, Model.questionId, 20909, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 20927, "\"", 21020, 3);
            WriteAttributeValue("", 20935, "normalActionIcon", 20935, 16, true);
            WriteAttributeValue(" ", 20951, "chatOption", 20952, 11, true);
#nullable restore
#line 330 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 20962, allowComment=="true"?"cursor-pointer":"disabled", 20963, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 21021, "\"", 21027, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 21028, "\"", 21088, 3);
            WriteAttributeValue("", 21038, "webclient.showCommentModal(this,", 21038, 32, true);
            WriteAttributeValue(" ", 21070, mandateComment, 21071, 15, false);
            WriteAttributeValue("", 21086, ");", 21086, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 21089, "\"", 21099, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 21137, "\"", 21180, 2);
            WriteAttributeValue("", 21142, "lbl-fileupload-video_", 21142, 21, true);
#nullable restore
#line 331 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 21163, Model.questionId, 21163, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 21181, "\"", 21273, 3);
            WriteAttributeValue("", 21189, "normalActionIcon", 21189, 16, true);
            WriteAttributeValue(" ", 21205, "videoOption", 21206, 12, true);
#nullable restore
#line 331 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 21217, allowVideo=="true"?"cursor-pointer":"disabled", 21218, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 21274, "\"", 21280, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 21281, "\"", 21353, 4);
            WriteAttributeValue("", 21291, "webclient.showFileUploadModal(\'video\',", 21291, 38, true);
            WriteAttributeValue(" ", 21329, 
#nullable restore
#line 331 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                            Model.questionId

#line default
#line hidden
#nullable disable
            , 21330, 17, false);
            WriteAttributeValue("", 21347, ",", 21347, 1, true);
            WriteAttributeValue(" ", 21348, "\'0\')", 21349, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 21391, "\"", 21434, 2);
            WriteAttributeValue("", 21396, "lbl-fileupload-image_", 21396, 21, true);
#nullable restore
#line 332 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 21417, Model.questionId, 21417, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 21435, "\"", 21527, 3);
            WriteAttributeValue("", 21443, "normalActionIcon", 21443, 16, true);
            WriteAttributeValue(" ", 21459, "imageOption", 21460, 12, true);
#nullable restore
#line 332 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 21471, allowPhoto=="true"?"cursor-pointer":"disabled", 21472, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 21528, "\"", 21534, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 21535, "\"", 21607, 4);
            WriteAttributeValue("", 21545, "webclient.showFileUploadModal(\'image\',", 21545, 38, true);
            WriteAttributeValue(" ", 21583, 
#nullable restore
#line 332 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                         Model.questionId

#line default
#line hidden
#nullable disable
            , 21584, 17, false);
            WriteAttributeValue("", 21601, ",", 21601, 1, true);
            WriteAttributeValue(" ", 21602, "\'0\')", 21603, 5, true);
            EndWriteAttribute();
            // The date class and the name and id date_ plus the question id are what set this
            // field apart from the time and date-time fields. No initial value is written.
            WriteLiteral("></label>\r\n                </div>\r\n\r\n            </span>\r\n           \r\n            <div class=\"input-group flex-nowrap\" >\r\n                <input type=\"text\" class=\"date form-control form-control-sm datetimepicker-input \"");
            BeginWriteAttribute("name", " name=\"", 21829, "\"", 21858, 2);
            WriteAttributeValue("", 21836, "date_", 21836, 5, true);
#nullable restore
#line 339 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 21841, Model.questionId, 21841, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 21859, "\"", 21886, 2);
            WriteAttributeValue("", 21864, "date_", 21864, 5, true);
#nullable restore
#line 339 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 21869, Model.questionId, 21869, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                    ");
#nullable restore
#line 340 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               // readonly stops typing into the date field but keeps its value in a form post, the
               // same choice as the text box. The radios, checkboxes and drop-down use disabled
               // instead.
               Write(isReadOnly == "true" ? "readonly" : "");

#line default
#line hidden
#nullable disable
            // The calendar icon sits in an input-group-text span after the input and is written
            // with no handler of its own.
            WriteLiteral(" />\r\n                <span class=\"input-group-text date-icon\">\r\n                    <i class=\"fa fa-calendar\"></i>\r\n                </span>\r\n            </div>         \r\n        </div>\r\n");
#nullable restore
#line 345 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >\r\n");
#nullable restore
#line 348 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               var jobNumber = Model.questionNumber;
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                ");
#nullable restore
#line 349 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 351 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 354 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "11")
    {
    }
    else if(Model.answerTypeId == "12")
    {

#line default
#line hidden
#nullable disable
            // Type 11, tested just above, writes nothing, and neither do its additional answers.
            // Type 12 is the time field.
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            BeginWriteAttribute("name", " name=\"", 22830, "\"", 22854, 1);
#nullable restore
#line 358 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 22837, Model.questionId, 22837, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 358 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n            <span");
            BeginWriteAttribute("class", " class=\"", 22914, "\"", 22974, 4);
            WriteAttributeValue("", 22922, labelColor, 22922, 14, false);
            WriteAttributeValue("  ", 22936, "w-100", 22938, 7, true);
            WriteAttributeValue(" ", 22943, "d-flex", 22944, 7, true);
            WriteAttributeValue(" ", 22950, "justify-content-between", 22951, 24, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 359 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 359 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 360 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                <div class=\"uploadOptions\" >\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 23169, "\"", 23203, 2);
            WriteAttributeValue("", 23174, "lbl-comment_", 23174, 12, true);
#nullable restore
#line 363 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 23186, Model.questionId, 23186, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 23204, "\"", 23297, 3);
            WriteAttributeValue("", 23212, "normalActionIcon", 23212, 16, true);
            WriteAttributeValue(" ", 23228, "chatOption", 23229, 11, true);
#nullable restore
#line 363 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 23239, allowComment=="true"?"cursor-pointer":"disabled", 23240, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 23298, "\"", 23304, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 23305, "\"", 23365, 3);
            WriteAttributeValue("", 23315, "webclient.showCommentModal(this,", 23315, 32, true);
            WriteAttributeValue(" ", 23347, mandateComment, 23348, 15, false);
            WriteAttributeValue("", 23363, ");", 23363, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 23366, "\"", 23376, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 23414, "\"", 23457, 2);
            WriteAttributeValue("", 23419, "lbl-fileupload-video_", 23419, 21, true);
#nullable restore
#line 364 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 23440, Model.questionId, 23440, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 23458, "\"", 23550, 3);
            WriteAttributeValue("", 23466, "normalActionIcon", 23466, 16, true);
            WriteAttributeValue(" ", 23482, "videoOption", 23483, 12, true);
#nullable restore
#line 364 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 23494, allowVideo=="true"?"cursor-pointer":"disabled", 23495, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 23551, "\"", 23557, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 23558, "\"", 23630, 4);
            WriteAttributeValue("", 23568, "webclient.showFileUploadModal(\'video\',", 23568, 38, true);
            WriteAttributeValue(" ", 23606, 
#nullable restore
#line 364 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                     Model.questionId

#line default
#line hidden
#nullable disable
            , 23607, 17, false);
            WriteAttributeValue("", 23624, ",", 23624, 1, true);
            WriteAttributeValue(" ", 23625, "\'0\')", 23626, 5, true);
            EndWriteAttribute();
            WriteLiteral(" ></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 23669, "\"", 23712, 2);
            WriteAttributeValue("", 23674, "lbl-fileupload-image_", 23674, 21, true);
#nullable restore
#line 365 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 23695, Model.questionId, 23695, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 23713, "\"", 23805, 3);
            WriteAttributeValue("", 23721, "normalActionIcon", 23721, 16, true);
            WriteAttributeValue(" ", 23737, "imageOption", 23738, 12, true);
#nullable restore
#line 365 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 23749, allowPhoto=="true"?"cursor-pointer":"disabled", 23750, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 23806, "\"", 23812, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 23813, "\"", 23885, 4);
            WriteAttributeValue("", 23823, "webclient.showFileUploadModal(\'image\',", 23823, 38, true);
            WriteAttributeValue(" ", 23861, 
#nullable restore
#line 365 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                        Model.questionId

#line default
#line hidden
#nullable disable
            , 23862, 17, false);
            WriteAttributeValue("", 23879, ",", 23879, 1, true);
            WriteAttributeValue(" ", 23880, "\'0\')", 23881, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                </div>\r\n            </span>\r\n          \r\n            <div class=\"input-group flex-nowrap\" >\r\n                <input type=\"text\" class=\"time form-control form-control-sm datetimepicker-input \"");
            BeginWriteAttribute("name", " name=\"", 24104, "\"", 24133, 2);
            WriteAttributeValue("", 24111, "time_", 24111, 5, true);
#nullable restore
#line 371 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 24116, Model.questionId, 24116, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 24134, "\"", 24161, 2);
            WriteAttributeValue("", 24139, "time_", 24139, 5, true);
#nullable restore
#line 371 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 24144, Model.questionId, 24144, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                    ");
#nullable restore
#line 372 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               Write(isReadOnly == "true" ? "readonly" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" />\r\n                <span class=\"input-group-text time-icon\">\r\n                    <i class=\"fa fa-clock-o\"></i>\r\n                </span>\r\n            </div>  \r\n        </div>\r\n");
#nullable restore
#line 377 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >\r\n");
#nullable restore
#line 380 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               var jobNumber = Model.questionNumber;
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                ");
#nullable restore
#line 381 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 383 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 386 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "13" || Model.answerTypeId == "30")
    {

#line default
#line hidden
#nullable disable
            // Types 13 and 30 share the date-time field. The group still records which of the two
            // it is in data-answer-type.
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            BeginWriteAttribute("name", " name=\"", 25045, "\"", 25069, 1);
#nullable restore
#line 388 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 25052, Model.questionId, 25052, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 388 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n            <span");
            BeginWriteAttribute("class", " class=\"", 25129, "\"", 25189, 4);
            WriteAttributeValue("", 25137, labelColor, 25137, 14, false);
            WriteAttributeValue("  ", 25151, "w-100", 25153, 7, true);
            WriteAttributeValue(" ", 25158, "d-flex", 25159, 7, true);
            WriteAttributeValue(" ", 25165, "justify-content-between", 25166, 24, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 389 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 389 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                ");
#nullable restore
#line 390 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\r\n                 <div class=\"uploadOptions\" >\r\n                <label");
            BeginWriteAttribute("id", " id=\"", 25381, "\"", 25415, 2);
            WriteAttributeValue("", 25386, "lbl-comment_", 25386, 12, true);
#nullable restore
#line 393 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 25398, Model.questionId, 25398, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 25416, "\"", 25509, 3);
            WriteAttributeValue("", 25424, "normalActionIcon", 25424, 16, true);
            WriteAttributeValue(" ", 25440, "chatOption", 25441, 11, true);
#nullable restore
#line 393 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 25451, allowComment=="true"?"cursor-pointer":"disabled", 25452, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 25510, "\"", 25516, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 25517, "\"", 25577, 3);
            WriteAttributeValue("", 25527, "webclient.showCommentModal(this,", 25527, 32, true);
            WriteAttributeValue(" ", 25559, mandateComment, 25560, 15, false);
            WriteAttributeValue("", 25575, ");", 25575, 2, true);
            EndWriteAttribute();
            BeginWriteAttribute("comment", " comment=\"", 25578, "\"", 25588, 0);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 25626, "\"", 25669, 2);
            WriteAttributeValue("", 25631, "lbl-fileupload-video_", 25631, 21, true);
#nullable restore
#line 394 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 25652, Model.questionId, 25652, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 25670, "\"", 25762, 3);
            WriteAttributeValue("", 25678, "normalActionIcon", 25678, 16, true);
            WriteAttributeValue(" ", 25694, "videoOption", 25695, 12, true);
#nullable restore
#line 394 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 25706, allowVideo=="true"?"cursor-pointer":"disabled", 25707, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 25763, "\"", 25769, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 25770, "\"", 25842, 4);
            WriteAttributeValue("", 25780, "webclient.showFileUploadModal(\'video\',", 25780, 38, true);
            WriteAttributeValue(" ", 25818, 
#nullable restore
#line 394 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                      Model.questionId

#line default
#line hidden
#nullable disable
            , 25819, 17, false);
            WriteAttributeValue("", 25836, ",", 25836, 1, true);
            WriteAttributeValue(" ", 25837, "\'0\')", 25838, 5, true);
            EndWriteAttribute();
            WriteLiteral("></label>\r\n                    <label");
            BeginWriteAttribute("id", " id=\"", 25880, "\"", 25923, 2);
            WriteAttributeValue("", 25885, "lbl-fileupload-image_", 25885, 21, true);
#nullable restore
#line 395 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 25906, Model.questionId, 25906, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("class", " class=\"", 25924, "\"", 26016, 3);
            WriteAttributeValue("", 25932, "normalActionIcon", 25932, 16, true);
            WriteAttributeValue(" ", 25948, "imageOption", 25949, 12, true);
#nullable restore
#line 395 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue(" ", 25960, allowPhoto=="true"?"cursor-pointer":"disabled", 25961, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("alt", " alt=\"", 26017, "\"", 26023, 0);
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 26024, "\"", 26096, 4);
            WriteAttributeValue("", 26034, "webclient.showFileUploadModal(\'image\',", 26034, 38, true);
            WriteAttributeValue(" ", 26072, 
#nullable restore
#line 395 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                     Model.questionId

#line default
#line hidden
#nullable disable
            , 26073, 17, false);
            WriteAttributeValue("", 26090, ",", 26090, 1, true);
            WriteAttributeValue(" ", 26091, "\'0\')", 26092, 5, true);
            EndWriteAttribute();
            // The date-time field shows the same fa-calendar icon as the date field. Only the
            // datetime class on the input, the datetime-icon class on the wrapping span and the
            // datetime_ prefix set it apart.
            WriteLiteral("></label>\r\n                </div>\r\n            </span>\r\n           \r\n            <div class=\"input-group flex-nowrap\" >\r\n                <input type=\"text\" class=\"datetime form-control form-control-sm datetimepicker-input \"");
            BeginWriteAttribute("name", " name=\"", 26320, "\"", 26353, 2);
            WriteAttributeValue("", 26327, "datetime_", 26327, 9, true);
#nullable restore
#line 401 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 26336, Model.questionId, 26336, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 26354, "\"", 26385, 2);
            WriteAttributeValue("", 26359, "datetime_", 26359, 9, true);
#nullable restore
#line 401 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 26368, Model.questionId, 26368, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                    ");
#nullable restore
#line 402 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               Write(isReadOnly == "true" ? "readonly" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" />\r\n            <span class=\"input-group-text datetime-icon\">\r\n                    <i class=\"fa fa-calendar\"></i>\r\n                </span>\r\n            </div>  \r\n              \r\n        </div>\r\n");
#nullable restore
#line 408 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >\r\n");
#nullable restore
#line 411 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               var jobNumber = Model.questionNumber;
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                ");
#nullable restore
#line 412 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 414 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 415 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "14")
    {

#line default
#line hidden
#nullable disable
            // Type 14 is a heading only. Its label gets no labelColor, no asterisk and no upload
            // icons, and there is no input. Its additional answers are still numbered and
            // rendered.
            WriteLiteral("        <div class=\"form-group formGroupAccordion rounded px-3 py-2\"");
            BeginWriteAttribute("name", " name=\"", 27224, "\"", 27248, 1);
#nullable restore
#line 417 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 27231, Model.questionId, 27231, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 417 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            // The heading is a plain label whose id is lbl_ plus the question id; no other branch
            // writes an lbl_ id.
            WriteLiteral("\">\r\n            <label class=\" w-100 d-flex justify-content-between\"");
            BeginWriteAttribute("id", " id=\"", 27355, "\"", 27381, 2);
            WriteAttributeValue("", 27360, "lbl_", 27360, 4, true);
#nullable restore
#line 418 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 27364, Model.questionId, 27364, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                ");
#nullable restore
#line 419 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           // The heading prints its number unchanged, as type 2 does, so a nested heading shows
           // its parent-dot-position number like any other child.
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 419 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                       Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>           \r\n        </div> \r\n");
#nullable restore
#line 421 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
         for (int cnt = 0; cnt < Model.additionalAnswers.Count; cnt++)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"ms-4\" >\r\n");
#nullable restore
#line 424 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
               var jobNumber = Model.questionNumber;
               Model.additionalAnswers[cnt].questionNumber = jobNumber + "." + (cnt + 1);

#line default
#line hidden
#nullable disable
            WriteLiteral("                ");
#nullable restore
#line 425 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(await Component.InvokeAsync("QuestionTypes_WebClient", new { question = Model.additionalAnswers[cnt]}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 427 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 428 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "15" || Model.answerTypeId == "16")
    {       
    }
    else if(Model.answerTypeId == "18")
    {

#line default
#line hidden
#nullable disable
            // Types 15 and 16, tested just above, write nothing. Type 18 writes a fixed table of
            // localized headers and one row of six empty cells, with nothing from the model in its
            // body. It uses a plain row layout, has no upload icons and does not render additional
            // answers.
            WriteLiteral("        <div class=\"form-group row\"");
            // Types 18, 26 and 28 use a form-group row layout with a col-sm-10 label instead of
            // the accordion group. They therefore do not carry the formGroupAccordion class that
            // the other branches use.
            BeginWriteAttribute("name", " name=\"", 28235, "\"", 28259, 1);
#nullable restore
#line 432 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 28242, Model.questionId, 28242, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 432 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n");
            WriteLiteral("\r\n            <label");
            // Here labelColor leads a list joined by single spaces. It reads "required-color
            // col-sm-10 col-form-label pl-2 pr-2" when the question is mandatory and " col-sm-10
            // col-form-label pl-2 pr-2" otherwise, where the leading space is the next part's
            // prefix.
            BeginWriteAttribute("class", " class=\"", 28322, "\"", 28379, 5);
            WriteAttributeValue("", 28330, labelColor, 28330, 14, false);
            WriteAttributeValue(" ", 28344, "col-sm-10", 28345, 10, true);
            WriteAttributeValue(" ", 28354, "col-form-label", 28355, 15, true);
            WriteAttributeValue(" ", 28369, "pl-2", 28370, 5, true);
            WriteAttributeValue(" ", 28374, "pr-2", 28375, 5, true);
            EndWriteAttribute();
            WriteLiteral(">");
#nullable restore
#line 434 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
          Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". \r\n                <span>");
#nullable restore
#line 435 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                 Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\r\n                <span>");
#nullable restore
#line 436 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                 Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\r\n            </label>\r\n\r\n            <div class=\"pl-0 pr-2 break\">\r\n                <table class=\"tblUnitConf\">\r\n                    <thead>\r\n                        <tr>\r\n                            <th>");
#nullable restore
#line 442 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           // Headers are looked up by fixed names. The body row must keep six
                           // cells to line up with these six headers.
                           Write(glob.GetCultureValue("UnitNo"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 443 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           // Each header is a separate lookup on the injected glob helper. The
                           // returned text passes through Write, so it is HTML-encoded like any
                           // model value.
                           Write(glob.GetCultureValue("SerialNo"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 444 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("Description"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 445 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("PhysicalStatus"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 446 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("Status"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 447 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("RFIDNo"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                        </tr>\r\n                    </thead>\r\n                    <tbody>\r\n                        <tr>\r\n                            <td></td>\r\n                            <td></td>\r\n                            <td></td>\r\n                            <td></td>\r\n                            <td></td>\r\n                            <td></td>\r\n                        </tr>\r\n                    </tbody>\r\n                </table>\r\n            </div>\r\n        </div>\r\n");
#nullable restore
#line 463 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if (Model.answerTypeId == "19" || Model.answerTypeId == "20" || Model.answerTypeId == "23" || Model.answerTypeId == "24" || Model.answerTypeId == "25")
    {
    }
    else if(Model.answerTypeId == "26")
    {

#line default
#line hidden
#nullable disable
            // Types 19, 20, 23, 24 and 25, tested just above, write nothing. Type 26 writes a
            // linked-id table whose tbody, linkedid_ plus the question id, is left empty here.
            // Additional answers are not rendered.
            WriteLiteral("        <div class=\"form-group row\"");
            BeginWriteAttribute("name", " name=\"", 30192, "\"", 30216, 1);
#nullable restore
#line 468 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 30199, Model.questionId, 30199, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 468 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n");
            // Types 26 and 28 start with an empty label of class queNo; the number itself is
            // printed inside the second label.
            WriteLiteral("            <label class=\"queNo col-form-label pr-0\"></label>\r\n            <label class=\"col-sm-10 col-form-label pl-2 pr-2\">");
#nullable restore
#line 471 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                          Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". ");
#nullable restore
#line 471 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                            Write(Model.questionText);

#line default
#line hidden
#nullable disable
            // The asterisk gets an inline colour here instead of the required-color class used by
            // the other branches.
            WriteLiteral("\r\n                <span style=\'color:#a41e25\'>");
#nullable restore
#line 472 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                      Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("</span></label>\r\n           \r\n            <div class=\"pl-0 pr-2 break\">\r\n                <table class=\"table tblLinked\">\r\n                    <thead>\r\n                        <tr>\r\n                            <th><input");
            BeginWriteAttribute("id", " id=\"", 30730, "\"", 30764, 2);
            WriteAttributeValue("", 30735, "th_linkedid_", 30735, 12, true);
#nullable restore
#line 478 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
// The header checkbox and the table body carry the same suffix, th_linkedid_ and linkedid_ plus
// the question id, such as th_linkedid_12 and linkedid_12.
WriteAttributeValue("", 30747, Model.questionId, 30747, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The header checkbox starts checked and calls webclient.enableDisableLinkedIds(this)
            // on every click.
            WriteLiteral(" type=\'checkbox\' checked=\'checked\' onclick=\"webclient.enableDisableLinkedIds(this);\" /></th>\r\n                            <th>");
#nullable restore
#line 479 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("UnitNo"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 480 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("SerialNo"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 481 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("Description"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 482 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           // With the checkbox column first, the header row has six columns, so
                           // rows placed into the empty tbody need six cells to line up with it.
                           Write(glob.GetCultureValue("IsMissing"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                            <th>");
#nullable restore
#line 483 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                           Write(glob.GetCultureValue("Comment"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                        </tr>\r\n                    </thead>\r\n                    <tbody");
            BeginWriteAttribute("id", " id=\"", 31307, "\"", 31338, 2);
            WriteAttributeValue("", 31312, "linkedid_", 31312, 9, true);
#nullable restore
#line 486 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 31321, Model.questionId, 31321, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" >                       \r\n                    </tbody>\r\n                </table>\r\n            </div>\r\n        </div>\r\n");
#nullable restore
#line 491 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }
    else if(Model.answerTypeId == "28")
    {

#line default
#line hidden
#nullable disable
            // Type 28 writes one table column per repeater question, with no upload icons and no
            // additional answers.
            WriteLiteral("        <div class=\"form-group row\"");
            BeginWriteAttribute("name", " name=\"", 31566, "\"", 31590, 1);
#nullable restore
#line 493 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
WriteAttributeValue("", 31573, Model.questionId, 31573, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-answer-type=\"");
#nullable restore
#line 493 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                                                                                                   Write(Model.answerTypeId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\">\r\n");
            WriteLiteral("            <label class=\"queNo col-form-label pr-0\"></label>\r\n            <label");
            // A for attribute with no value parts is still written, as for="", so this label names
            // no control.
            BeginWriteAttribute("for", " for=\"", 31714, "\"", 31720, 0);
            EndWriteAttribute();
            WriteLiteral(" class=\"col-sm-10 col-form-label pl-2 pr-2\">\r\n                ");
#nullable restore
#line 496 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
           Write(Model.questionNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral(". <span>");
#nullable restore
#line 496 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                               Write(Model.questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\r\n                <span>");
#nullable restore
#line 497 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                 Write(mandateAnswer=="true"?"*":"");

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>\r\n            </label>\r\n                     \r\n            <div class=\"pl-0 pr-2 break\" style=\"overflow-y:hidden\">\r\n                <table class=\"tblUnitConf tblMeter\">\r\n                    <thead>\r\n                        <tr>\r\n");
#nullable restore
#line 503 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                             // Header and body loops both run to repeaterQuestions.Count, so the
                             // single empty body row always has as many cells as there are
                             // headers. With no repeater questions, both rows are empty.
                             for(int i = 0; i < Model.repeaterQuestions.Count; i++)
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <th>");
#nullable restore
#line 505 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                               // Only each repeater question's text is read here; its type,
                               // options and flags are not rendered. repeaterQuestions must be
                               // non-null, since both loops read its Count.
                               Write(Model.repeaterQuestions[i].questionText);

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n");
#nullable restore
#line 506 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                        </tr>\r\n                    </thead>\r\n                    <tbody>\r\n                        <tr>\r\n");
#nullable restore
#line 510 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                             for(int i = 0; i < Model.repeaterQuestions.Count; i++)
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <td></td>\r\n");
#nullable restore
#line 512 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                        </tr>\r\n                    </tbody>\r\n                </table>\r\n            </div>\r\n        </div>\r\n");
#nullable restore
#line 517 "__w/eForms/eForms/Web/Areas/FormEngine/Views/Shared/Components/QuestionTypes_WebClient/Default.cshtml"
    }

#line default
#line hidden
#nullable disable
            // Written after every branch, including when no branch matched.
            WriteLiteral("\r\n\r\n\r\n");
        }
        #pragma warning restore 1998

        /// <summary>
        /// Localization helper, used only for the column headers of types 18 and 26.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public eForms.Web.Common.GlobalLocalization glob { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }

        /// <summary>
        /// Helper behind every recursive InvokeAsync call for nested questions.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }

        /// <summary>
        /// HTML helper, used only for the type 9 text area.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<eForms.Model.FormEngine.QuestionInfo> Html { get; private set; }
    }
}
#pragma warning restore 1591
