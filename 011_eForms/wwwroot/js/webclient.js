// Handlers of the form questions that the QuestionTypes_WebClient view renders (web client of the forms).
var webclient = {
    // Files chosen per question or option: key "<type>_<questionId>_<answerId>" (answerId '0' for the question).
    files: {},

    // Asks for the comment of a question or option and keeps it in the icon's comment attribute.
    showCommentModal: function (icon, mandatory) {
        if (icon.classList.contains("disabled")) {
            return;
        }
        var title = typeof Comment === "string" ? Comment : "Comment";
        var comment = window.prompt(title, icon.getAttribute("comment") || "");
        if (comment === null) {
            return;
        }
        if (mandatory && comment.trim() === "") {
            alert(title + " " + (typeof IsMissing === "string" ? IsMissing : "is missing"));
            return;
        }
        icon.setAttribute("comment", comment);
    },

    // Lets the user pick photos ('image') or videos ('video') for a question or one of its options.
    showFileUploadModal: function (type, questionId, answerId) {
        var icon = document.getElementById("lbl-fileupload-" + type + "_" + questionId);
        if (answerId === "0" && icon && icon.classList.contains("disabled")) {
            return;
        }
        var input = document.createElement("input");
        input.type = "file";
        input.multiple = true;
        input.accept = type + "/*";
        input.onchange = function () {
            webclient.files[type + "_" + questionId + "_" + answerId] = Array.prototype.slice.call(input.files);
        };
        input.click();
    },

    // Shows the dependent questions of the chosen option(s) of a radio list (1), drop-down (3, 27)
    // or checkbox list (4), and hides those of the other options.
    toggleDependentQuestion: function (control, answerTypeId) {
        var questionId, kind, chosen = [];
        if (control.tagName === "SELECT") {
            questionId = control.id.substring("ddl_".length);
            kind = "ddl";
            var option = control.options[control.selectedIndex];
            if (option && option.getAttribute("key")) {
                chosen.push(option.getAttribute("key"));
            }
        } else if (control.type === "radio") {
            questionId = control.name.substring("radio_".length);
            kind = "radio";
            chosen.push(control.id.substring("ans_radio_".length));
        } else {
            questionId = control.name.substring("checkbox_".length);
            kind = "checkbox";
            document.querySelectorAll("input[name='checkbox_" + questionId + "']").forEach(function (box) {
                if (box.checked) {
                    chosen.push(box.id.substring("ans_checkbox_".length));
                }
            });
        }
        document.querySelectorAll(".dependent_" + kind + "_" + questionId).forEach(function (block) {
            var show = chosen.indexOf(block.id.substring(("dependent_" + kind + "_" + questionId + "_").length)) >= 0;
            block.style.display = show ? "" : "none";
            block.querySelectorAll("input, select, textarea").forEach(function (field) {
                field.disabled = !show;
            });
        });
    },

    // The header check box of a linked-ids table checks or unchecks every row of that table.
    enableDisableLinkedIds: function (headerBox) {
        var table = headerBox.closest("table");
        if (table) {
            table.querySelectorAll("tbody input[type='checkbox']").forEach(function (box) {
                box.checked = headerBox.checked;
            });
        }
    }
};
