/*
 * Builds bracketed two-part database object names, one read-only static property per object, from
 * a schema owner, a provider string and one of three suffixes. The constructor stores all five
 * settings in static storage, and every getter reads that storage. The constructor must therefore
 * run before the first getter, and each later construction changes the values that all callers
 * see. Each getter compares the provider with "System.Data.SqlClient" and "IBM.Data.DB2". Only the
 * DB2 match changes the output, by upper-casing the whole name, while every other provider gets
 * the same mixed-case text.
 */
using System;
using System.Collections.Generic;

namespace eForms.Data.Local
{
    /// <summary>
    /// Everything the class reads is static, so an instance only carries the constructor's side
    /// effect. The names are read through the type itself, as in DBPropertyLocal.GetTemplateInfo,
    /// and any instance can reconfigure them for the whole process.
    /// </summary>
    public class DBPropertyLocal
    {
        /// <summary>
        /// Schema owner placed inside the first pair of brackets of every returned name. It is
        /// copied in unchanged for SqlClient and other providers, and upper-cased with the rest of
        /// the name under IBM.Data.DB2; a null owner concatenates as empty text, giving [].[...].
        /// </summary>
        private static string dBOwner { get; set; }
        /// <summary>
        /// Provider invariant name tested with string.Equals, which is ordinal and case-sensitive.
        /// It must be non-null before any getter runs, because every getter calls Equals on it and
        /// a null reference throws NullReferenceException.
        /// </summary>
        private static string dBProvider { get; set; }
        /// <summary>
        /// Suffix that follows a fixed underscore in almost every eForms name. A null value
        /// concatenates as empty text, so the name still ends in the literal underscore;
        /// GetTenantData, SaveFile and SetNotificationStagging do not use it.
        /// </summary>
        private static string sPSuffix { get; set; }
        /// <summary>
        /// Suffix read only by the four eInspectionPlus names: getPurposeMappings,
        /// getSOConfigDetail, getAllPurposes and GetEmployeeListInsp. Those objects can therefore
        /// carry a suffix that differs from sPSuffix.
        /// </summary>
        private static string eInspSPSuffix { get; set; }
        /// <summary>
        /// Suffix read only by GetEmployeeListServiceTech and GetEmployeeListELogistics. The
        /// eLogistics_ name takes this value as well, not sPSuffix or eInspSPSuffix.
        /// </summary>
        private static string eSTSPSuffix { get; set; }

        /// <summary>
        /// Overwrites all five static settings at once, so constructing any instance reconfigures
        /// every getter process-wide. No argument is checked here: a null provider is accepted and
        /// only fails at the first getter call, when Equals is invoked on it.
        /// </summary>
        public DBPropertyLocal(string owner, string provider, string suffix, string eInspSuffix, string eSTSuffix)
        {
            dBOwner = owner;
            dBProvider = provider;
            sPSuffix = suffix;
            eInspSPSuffix = eInspSuffix;
            eSTSPSuffix = eSTSuffix;
        }

        /// <summary>
        /// Get Tenant Details
        /// </summary>
        public static string GetTenantData
        {
            // Carries no suffix, so the result depends only on owner and provider. With owner dbo
            // it returns [dbo].[eForms_GetTenantData], and under IBM.Data.DB2 it returns
            // [DBO].[EFORMS_GETTENANTDATA].
            get
            {
                // The comparison is ordinal, so a provider written as system.data.sqlclient fails
                // this test. It still reaches the final else, which returns identical text, so
                // only the DB2 test is sensitive to exact spelling.
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTenantData]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    // ToUpper runs on the finished string and uses the current culture's casing
                    // rules. Brackets and the dot are unchanged, while every letter of owner,
                    // object name and suffix becomes a capital.
                    return ("[" + dBOwner + "].[eForms_GetTenantData]").ToUpper();
                }
                else
                {
                    // Reached for every provider string other than the two tested ones, including
                    // null-free values such as System.Data.OleDb. It returns exactly the SqlClient
                    // text, so a mistyped DB2 provider silently yields mixed case.
                    return "[" + dBOwner + "].[eForms_GetTenantData]";
                }
            }
        }

        /// <summary>
        /// Gets template header info for Template Entry page.
        /// </summary>
        /// <returns>Template header info</returns>
        public static string GetTemplateInfo
        {
            // Follows the suffixed pattern that most properties below share. Owner dbo and suffix
            // v2 give [dbo].[eForms_GetTemplateInfo_v2]; the underscore before the suffix is part
            // of the literal, so it is present even when the suffix is empty or null.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    // With the same inputs the DB2 branch yields
                    // [DBO].[EFORMS_GETTEMPLATEINFO_V2]. The suffix and owner are capitalised
                    // along with the fixed part of the name.
                    return ("[" + dBOwner + "].[eForms_GetTemplateInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets the last transaction
        /// </summary>
        /// <returns>Transaction Cursor</returns>
        public static string GetPreviousTemplateTransactionInfo
        {
            // Uses owner and sPSuffix like GetTemplateInfo. The getter rebuilds the string on
            // every access, so it reflects the most recent constructor call rather than a value
            // captured at startup.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetPreviousTemplateTransactionInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetPreviousTemplateTransactionInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetPreviousTemplateTransactionInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets the template transaction history
        /// </summary>
        /// <returns>Transaction Cursor</returns>
        public static string GetTemplateTransactionHistory
        {
            // Produces [owner].[eForms_GetTemplateTransactionHistory_suffix]. The whole string is
            // upper-cased only when the provider equals IBM.Data.DB2 exactly, including its
            // capitalisation.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateTransactionHistory_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateTransactionHistory_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateTransactionHistory_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets template signature info for the report and Template Entry page.
        /// </summary>
        /// <returns>Template signature info</returns>
        public static string GetSignatureInfo
        {
            // Same three-way branch as above. The SqlClient and fallback strings are identical, so
            // every provider except an exact IBM.Data.DB2 sees the mixed-case form.
            get
            {

                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetSignatureInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetSignatureInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetSignatureInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets all answer type info
        /// </summary>
        /// <returns>Answer type info</returns>
        public static string GetAllAnswerTypes
        {
            // Returns only a name string. Nothing here opens a connection or touches the database,
            // so reading the property has no side effects beyond string building.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAllAnswerTypes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAllAnswerTypes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAllAnswerTypes_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets ValidationTypes info
        /// </summary>
        /// <returns>ValidationTypes </returns>
        public static string GetValidationTypesByAnswerTypeId
        {
            // With owner dbo and suffix 2 the SqlClient result is
            // [dbo].[eForms_GetValidationTypesByAnswerTypeId_2]. Digits in the suffix pass through
            // the DB2 upper-casing unchanged, and only letters are affected.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetValidationTypesByAnswerTypeId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetValidationTypesByAnswerTypeId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetValidationTypesByAnswerTypeId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Insert Question Answer info
        /// </summary>
        public static string InsertQuestionAnswer
        {
            // Builds [owner].[eForms_InsertQuestionAnswer_suffix]. The eForms_ prefix and the
            // underscore before the suffix are fixed parts of the literal and are never skipped.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertQuestionAnswer_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertQuestionAnswer_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertQuestionAnswer_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Insert question info
        /// </summary>
        public static string InsertQuestion
        {
            // Its base name, eForms_InsertQuestion, is a prefix of InsertQuestionAnswer's base
            // name. The two results differ only in that segment, so a typo in either property
            // would quietly select the other object.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertQuestion_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertQuestion_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertQuestion_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Delete Question Answer info
        /// </summary>
        public static string DeleteQuestionAnswer
        {
            // Follows the standard pattern with sPSuffix. Under DB2 the result becomes
            // [OWNER].[EFORMS_DELETEQUESTIONANSWER_SUFFIX], with owner and suffix upper-cased.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeleteQuestionAnswer_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeleteQuestionAnswer_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeleteQuestionAnswer_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Delete Answer
        /// </summary>
        public static string DeleteAnswer
        {
            // Distinct from DeleteQuestionAnswer only in the object name segment. Both read the
            // same owner and suffix, so one constructor call configures both.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeleteAnswer_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeleteAnswer_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeleteAnswer_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Update Question Answer info
        /// </summary>
        public static string UpdateQuestionAnswer
        {
            // Same construction as InsertQuestionAnswer and DeleteQuestionAnswer, differing only
            // in the verb segment. The provider check is repeated inside this getter rather than
            // shared.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionAnswer_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateQuestionAnswer_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionAnswer_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Update the description of the template
        /// </summary>
        public static string UpdateTemplateDesc
        {
            // Returns [owner].[eForms_UpdateTemplateDesc_suffix]. Compare UpdateSectionDesc, whose
            // object name is built from QuestionCategory rather than Section.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateDesc_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateTemplateDesc_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateDesc_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Update the name of the section
        /// </summary>
        public static string UpdateSectionName
        {
            // The property is called UpdateSectionName, but the object it names is
            // eForms_UpdateQuestionCategoryName with the suffix appended. Renaming the property
            // does not change the database name it produces.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionCategoryName_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateQuestionCategoryName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionCategoryName_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Get answer category names (based on the template id)
        /// </summary>
        public static string GetAnswerCategories
        {
            // With owner dbo and suffix x the SqlClient and fallback result is
            // [dbo].[eForms_GetAnswerCategories_x]. Under DB2 it becomes
            // [DBO].[EFORMS_GETANSWERCATEGORIES_X].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAnswerCategories_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAnswerCategories_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAnswerCategories_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Insert new template info based on a excel sheet
        /// </summary>
        public static string InsertNewTemplate
        {
            // Uses sPSuffix like its neighbours. Compare AddNewTemplate and AddNewVerSameTemplate,
            // which name separate objects built the same way.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertNewTemplate_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertNewTemplate_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertNewTemplate_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        ///     Add new template
        /// </summary>
        public static string AddNewTemplate
        {
            // Builds [owner].[eForms_AddNewTemplate_suffix]. Its name is distinct from
            // InsertNewTemplate even though both create template records by their names.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_AddNewTemplate_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_AddNewTemplate_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_AddNewTemplate_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        ///     Add new template for new version creation
        /// </summary>
        public static string AddNewVerSameTemplate
        {
            // The object name segment is AddNewVerSameTemplate, copied unchanged into the result.
            // Only the DB2 branch alters its case.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_AddNewVerSameTemplate_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_AddNewVerSameTemplate_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_AddNewVerSameTemplate_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Update mast template info based on the template id
        /// </summary>
        public static string UpdateMstTemplate
        {
            // The segment reads UpdateMstTemplate exactly as written. Under DB2 it becomes
            // UPDATEMSTTEMPLATE together with the capitalised owner and suffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateMstTemplate_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateMstTemplate_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateMstTemplate_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Update template name based on the template id
        /// </summary>
        public static string UpdateTemplateName
        {
            // Produces the same string as UpdateFormName further down, since both concatenate
            // eForms_UpdateTemplateName_ with sPSuffix. Either property can be used and both
            // return identical values.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateName_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateTemplateName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateName_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Delete template
        /// </summary>
        public static string DeleteTemplate
        {
            // Standard owner-plus-sPSuffix pattern. The result is recomputed per call and is never
            // cached in a field.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeleteTemplate_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeleteTemplate_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeleteTemplate_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Insert Question category
        /// </summary>
        public static string InsertQuestionCategory
        {
            // Returns [owner].[eForms_InsertQuestionCategory_suffix]. This and the following two
            // properties share owner and suffix and differ only in the verb.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertQuestionCategory_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertQuestionCategory_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertQuestionCategory_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Update Question Category
        /// </summary>
        public static string UpdateQuestionCategory
        {
            // Object segment is UpdateQuestionCategory. UpdateSectionName and UpdateSectionDesc
            // point at related QuestionCategoryName and QuestionCategoryDesc objects, not at this
            // one.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionCategory_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateQuestionCategory_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionCategory_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Delete Question Category
        /// </summary>
        public static string DeleteQuestionCategory
        {
            // Completes the insert, update and delete trio for question categories. It uses the
            // same branch logic, with only DB2 altering case.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeleteQuestionCategory_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeleteQuestionCategory_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeleteQuestionCategory_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Save the template transaction info
        /// </summary>
        public static string SaveTemplateTransaction
        {
            // With owner dbo and suffix 1 the SqlClient result is
            // [dbo].[eForms_SaveTemplateTransaction_1]. DB2 gives
            // [DBO].[EFORMS_SAVETEMPLATETRANSACTION_1].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateTransaction_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveTemplateTransaction_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateTransaction_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Save the template transaction answers
        /// </summary>
        public static string SaveTemplateAnswers
        {
            // Built like SaveTemplateTransaction but with the SaveTemplateAnswers segment. Each
            // name is independent, so changing one property's literal leaves the others untouched.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateAnswers_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveTemplateAnswers_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateAnswers_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Save the signature data
        /// </summary>
        public static string SaveTemplateSignature
        {
            // Returns [owner].[eForms_SaveTemplateSignature_suffix]. It is the write-side name
            // paired with GetSignatureInfo and GetSinatureByTransaction by the naming scheme only.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateSignature_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveTemplateSignature_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateSignature_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Get all data of template
        /// </summary>
        public static string GetTransactionTemplateData
        {
            // Standard pattern. A provider of IBM.Data.DB2 with different capitalisation, such as
            // ibm.data.db2, falls to the else branch and keeps mixed case.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionTemplateData_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionTemplateData_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionTemplateData_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get transaction data by transaction checksum
        /// </summary>
        public static string GetTransactionDataByTrnChecksum
        {
            // The segment GetTransactionDataByTrnChecksum is copied exactly. Only the owner and
            // suffix vary between environments.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionDataByTrnChecksum_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionDataByTrnChecksum_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionDataByTrnChecksum_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get Transaction Information by TrnId
        /// </summary>
        public static string GetTransactionDataByTrnId
        {
            // Sibling of GetTransactionDataByTrnChecksum; the two differ only in the ending TrnId
            // versus TrnChecksum. Both use sPSuffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionDataByTrnId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionDataByTrnId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionDataByTrnId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get transaction info
        /// </summary>
        public static string GetTransactionIds
        {
            // Returns [owner].[eForms_GetTransactionIds_suffix]. This is a different object from
            // GetTransactionIdsBySOandSOS, whose name only starts the same way.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionIds_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionIds_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionIds_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Save dataimport records
        /// </summary>
        public static string SaveTransactionRecords
        {
            // Builds the name from sPSuffix like the other eForms entries. The DB2 branch
            // capitalises it to EFORMS_SAVETRANSACTIONRECORDS_ plus the upper-cased suffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveTransactionRecords_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveTransactionRecords_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveTransactionRecords_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Save IDMBHLFilePath data
        /// </summary>
        public static string SaveIDMBHLFilePath
        {
            // The mixed-case segment SaveIDMBHLFilePath is kept as written for non-DB2 providers.
            // Under DB2 every letter is already or becomes a capital.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveIDMBHLFilePath_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveIDMBHLFilePath_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveIDMBHLFilePath_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets the count of already uploaded files using serial number
        /// </summary>
        public static string GetFileUploadCountUsingSO
        {
            // With owner dbo and suffix s the result is
            // [dbo].[eForms_GetFileUploadCountUsingSO_s]. Under DB2 it is
            // [DBO].[EFORMS_GETFILEUPLOADCOUNTUSINGSO_S].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetFileUploadCountUsingSO_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetFileUploadCountUsingSO_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetFileUploadCountUsingSO_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get template list by activityid, tanentid and usergroup
        /// </summary>
        public static string GetTemplateListOnMapping
        {
            // Distinct from GetTemplateList further down; the OnMapping ending is part of the
            // object name. Both read sPSuffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateListOnMapping_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateListOnMapping_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateListOnMapping_" + sPSuffix + "]";
                }

            }

        }


        /// <summary>
        /// Get signature details based on transaction
        /// </summary>
        public static string GetSinatureByTransaction
        {
            // The object segment is spelled GetSinatureByTransaction and is used exactly as
            // spelled. Correcting the spelling here would change the database name that callers
            // receive.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetSinatureByTransaction_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetSinatureByTransaction_" + sPSuffix + "]").ToUpper();

                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetSinatureByTransaction_" + sPSuffix + "]";
                }

            }

        }

        /// <summary>
        /// Update the template transaction for submission
        /// </summary>
        public static string UpdateTransactionForSubmission
        {
            // Returns [owner].[eForms_UpdateTransactionForSubmission_suffix]. Its sibling
            // UpdateTransactionForSONumber differs only in the last words of the segment.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateTransactionForSubmission_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateTransactionForSubmission_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateTransactionForSubmission_" + sPSuffix + "]";
                }

            }

        }

        /// <summary>
        /// Update the transaction for submitSOnumber
        /// </summary>
        public static string UpdateTransactionForSONumber
        {
            // Standard owner-plus-sPSuffix construction. Only an exact IBM.Data.DB2 provider
            // changes its case.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateTransactionForSONumber_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateTransactionForSONumber_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateTransactionForSONumber_" + sPSuffix + "]";
                }

            }

        }


        /// <summary>
        /// Gets template header info for Report Entry page.
        /// </summary>
        /// <returns>Template header info</returns>
        public static string GetGetTemplateHeaderInfo
        {
            // The property is named GetGetTemplateHeaderInfo, while the object segment is
            // eForms_GetTemplateHeaderInfo with a single Get. Callers must use the property name
            // as it stands.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateHeaderInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateHeaderInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateHeaderInfo_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets report html path based on templateId
        /// </summary>
        /// <returns>return html path</returns>
        public static string GetReportHtmlPathByTemplateId
        {
            // With owner dbo and suffix r the SqlClient result is
            // [dbo].[eForms_GetReportHtmlPathByTemplateId_r]. Compare SaveTemplateReportHtmlPath,
            // which names a separate object.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetReportHtmlPathByTemplateId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetReportHtmlPathByTemplateId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetReportHtmlPathByTemplateId_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Gets report banner data
        /// </summary>
        public static string GetReportBannerData
        {
            // Returns [owner].[eForms_GetReportBannerData_suffix]. It is separate from
            // InsertReportBannerConfiguration and GetBannerUrlBySC, which build other names.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetReportBannerData_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetReportBannerData_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetReportBannerData_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Gets dynamic controls
        /// </summary>
        /// <returns>return dynamic controls</returns>
        public static string GetDynamicControlList
        {
            // Built the same way as GetStaticControlList below, with only the Dynamic versus
            // Static segment differing. Both depend on the same owner and suffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetDynamicControlList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetDynamicControlList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetDynamicControlList_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Gets static controls
        /// </summary>
        /// <returns>return static controls</returns>
        public static string GetStaticControlList
        {
            // Counterpart of GetDynamicControlList. Under DB2 it returns
            // [OWNER].[EFORMS_GETSTATICCONTROLLIST_SUFFIX].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetStaticControlList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetStaticControlList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetStaticControlList_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Copy Queton Info
        /// </summary>
        /// <returns>return queid</returns>
        public static string CopyQuestion
        {
            // Standard pattern. The returned text is only the object name; nothing in this getter
            // copies or reads question data.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_CopyQuestion_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_CopyQuestion_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_CopyQuestion_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get IDM Attributes
        /// </summary>
        public static string GetIdmAttribute
        {
            // The property name is singular, GetIdmAttribute, but the object segment is the plural
            // eForms_GetIdmAttributes. The suffix follows after an underscore as usual.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetIdmAttributes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetIdmAttributes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetIdmAttributes_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Get IDM Search Query
        /// </summary>
        public static string GetIdmSearchQuery
        {
            // Returns [owner].[eForms_GetIdmSearchQuery_suffix]. Both IDM-related names here use
            // sPSuffix, not the other two suffixes.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetIdmSearchQuery_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetIdmSearchQuery_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetIdmSearchQuery_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Follows the owner-plus-sPSuffix pattern. Owner dbo and suffix a give
        /// [dbo].[eForms_GetQueAnsByQueId_a], and DB2 gives [DBO].[EFORMS_GETQUEANSBYQUEID_A].
        /// </summary>
        public static string GetQueAnsByQueId
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetQueAnsByQueId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetQueAnsByQueId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetQueAnsByQueId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Returns [owner].[eForms_GetTemplateList_suffix]. It is a different object from
        /// GetTemplateListOnMapping, whose name merely begins the same way.
        /// </summary>
        public static string GetTemplateList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateList_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Same branch structure as every other property. The abbreviated segment GetFirstQueCatId
        /// is copied verbatim into the name.
        /// </summary>
        public static string GetFirstQueCatId
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetFirstQueCatId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetFirstQueCatId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetFirstQueCatId_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Builds [owner].[eForms_GetQueIdByTempId_suffix]. Its only input besides the fixed text
        /// is the current static owner, provider and suffix.
        /// </summary>
        public static string GetQueIdByTempId
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetQueIdByTempId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetQueIdByTempId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetQueIdByTempId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// The property spells out QuestionCategoryByTemplateId, but the object segment is the
        /// shorter eForms_GetQueCatByTemplateId. Changing either spelling changes the mapping.
        /// </summary>
        public static string GetQuestionCategoryByTemplateId
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetQueCatByTemplateId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetQueCatByTemplateId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetQueCatByTemplateId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// The property is named UpdateQuestionSequence, yet the object segment is
        /// eForms_SortingQuestions. Code searching for an UpdateQuestionSequence object name will
        /// not find it here.
        /// </summary>
        public static string UpdateQuestionSequence
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SortingQuestions_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SortingQuestions_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SortingQuestions_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Unlike UpdateQuestionSequence, the object segment here matches the property name:
        /// eForms_UpdateSectionSequence followed by the suffix.
        /// </summary>
        public static string UpdateSectionSequence
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateSectionSequence_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateSectionSequence_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateSectionSequence_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// With owner dbo and suffix d the result is [dbo].[eForms_GetStaticDataSourceName_d]. The
        /// dynamic counterpart follows with the same structure.
        /// </summary>
        public static string GetStaticDataSourceName
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetStaticDataSourceName_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetStaticDataSourceName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetStaticDataSourceName_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Counterpart of GetStaticDataSourceName. The two differ only in the Dynamic versus Static
        /// segment and share owner, provider and suffix.
        /// </summary>
        public static string GetDynamicDataSourceName
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetDynamicDataSourceName_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetDynamicDataSourceName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetDynamicDataSourceName_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Standard pattern. Under IBM.Data.DB2 the result is
        /// [OWNER].[EFORMS_GETAUTOPOPULATEFIELDNAME_SUFFIX].
        /// </summary>
        public static string GetAutoPopulateFieldName
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAutoPopulateFieldName_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAutoPopulateFieldName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAutoPopulateFieldName_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get Module
        /// </summary>
        public static string GetModule
        {
            // Returns [owner].[eForms_GetModule_suffix]. GetModuleNameById and
            // GetActivityTypesByModule extend the name differently and are independent strings.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetModule_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetModule_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetModule_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get Module Name by Module Id
        /// </summary>
        public static string GetModuleNameById
        {
            // Built with sPSuffix. The DB2 branch capitalises the owner and suffix too, so an
            // owner such as dbo becomes DBO.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetModuleNameById_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetModuleNameById_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetModuleNameById_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get Activity Types by Module
        /// </summary>
        public static string GetActivityTypesByModule
        {
            // Standard owner-plus-sPSuffix name. The provider check is evaluated on each call, so
            // a later constructor call with another provider changes the casing of later results.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetActivityTypesByModule_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetActivityTypesByModule_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetActivityTypesByModule_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Insert Template Activities
        /// </summary>
        public static string InsertTemplateActivies
        {
            // The object segment is spelled InsertTemplateActivies and is used as spelled.
            // InsertTemplateNameAndTemplateActivies builds a different object name spelled
            // Activities.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertTemplateActivies_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertTemplateActivies_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertTemplateActivies_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// The property is called GetAllReportLayout, but the object segment is
        /// eForms_GetAllTemplateReportLayout. The word Template appears only in the database name.
        /// </summary>
        public static string GetAllReportLayout
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAllTemplateReportLayout_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAllTemplateReportLayout_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAllTemplateReportLayout_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// The property ends in Mapping, while the object segment is eForms_GetTemplateReportLayout
        /// with no Mapping. It pairs by name with SaveTemplateReportLayoutMapping.
        /// </summary>
        public static string GetTemplateReportLayoutMapping
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateReportLayout_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateReportLayout_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateReportLayout_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// The object segment is eForms_SaveTemplateReportLayout, dropping the Mapping ending of
        /// the property name. Under DB2 it becomes EFORMS_SAVETEMPLATEREPORTLAYOUT_ plus the
        /// upper-cased suffix.
        /// </summary>
        public static string SaveTemplateReportLayoutMapping
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateReportLayout_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveTemplateReportLayout_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateReportLayout_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Returns [owner].[eForms_GetTemplateActivityDetails_suffix]. It follows the same
        /// construction and branches as its neighbours.
        /// </summary>
        public static string GetTemplateActivityDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateActivityDetails_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateActivityDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateActivityDetails_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// With owner dbo and suffix c the SqlClient result is
        /// [dbo].[eForms_GetTemplateReportConfiguration_c]. GetTemplateSectionConfiguration below
        /// differs only in Report versus Section.
        /// </summary>
        public static string GetTemplateReportConfiguration
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateReportConfiguration_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateReportConfiguration_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateReportConfiguration_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Standard pattern. The object name is separate from GetReportHtmlPathByTemplateId even
        /// though both mention a report HTML path.
        /// </summary>
        public static string SaveTemplateReportHtmlPath
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateReportHtmlPath_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveTemplateReportHtmlPath_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveTemplateReportHtmlPath_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Counterpart in naming to GetTemplateReportConfiguration. It is built the same way with
        /// sPSuffix.
        /// </summary>
        public static string GetTemplateSectionConfiguration
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateSectionConfiguration_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateSectionConfiguration_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateSectionConfiguration_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// One of several localization names here, with List as the last word of its segment. The
        /// others are GetLocalizationData, GetLocalizationValue, GetLocalizationColumns and
        /// GetLocalizationAllData, each a separate object.
        /// </summary>
        public static string GetLocalizationList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationList_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetLocalizationList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationList_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Returns [owner].[eForms_GetChildQueByParQueId_suffix]. Compare
        /// GetDependentQueByParAnsId, which is keyed by ParAnsId in its name instead.
        /// </summary>
        public static string GetChildQueByParQueId
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetChildQueByParQueId_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetChildQueByParQueId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetChildQueByParQueId_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// The property spells Activies, but the object segment is
        /// eForms_InsertTemplateAndTemplateActivities, with Activities and without the word Name.
        /// The property name and the object name therefore do not match letter for letter.
        /// </summary>
        public static string InsertTemplateNameAndTemplateActivies
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InsertTemplateAndTemplateActivities_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InsertTemplateAndTemplateActivities_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InsertTemplateAndTemplateActivities_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// The object segment is spelled eForms_InserReportBannerConfiguration, without the t of
        /// Insert, and is used exactly so. The property name spells Insert in full.
        /// </summary>
        public static string InsertReportBannerConfiguration
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_InserReportBannerConfiguration_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_InserReportBannerConfiguration_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_InserReportBannerConfiguration_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Produces the same string as UpdateTemplateName above, because both append sPSuffix to
        /// eForms_UpdateTemplateName_. Under DB2 both return the same upper-cased text.
        /// </summary>
        public static string UpdateFormName
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateName_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateTemplateName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateName_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Returns [owner].[eForms_UpdateReportName_suffix]. Unlike UpdateFormName, this one has
        /// its own object segment.
        /// </summary>
        public static string UpdateReportName
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateReportName_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateReportName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateReportName_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Save uploaded file details
        /// </summary>
        public static string SaveUploadedFileDetails
        {
            // The object segment is eForms_SaveUploadedFileDetails. SaveFileUploadCommonData below
            // builds the different name eForms_SaveFileUploadDetails.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveUploadedFileDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveUploadedFileDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveUploadedFileDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get general Attributes for a Section by Section Id
        /// </summary>
        public static string GetSectionPropBySecId
        {
            // Standard owner-plus-sPSuffix construction. Under DB2 it gives
            // [OWNER].[EFORMS_GETSECTIONPROPBYSECID_SUFFIX].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetSectionPropBySecId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetSectionPropBySecId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetSectionPropBySecId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Update the description of the section
        /// </summary>
        public static string UpdateSectionDesc
        {
            // The property says Section, but the object segment is
            // eForms_UpdateQuestionCategoryDesc, matching the QuestionCategory naming used by
            // UpdateSectionName.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionCategoryDesc_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateQuestionCategoryDesc_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateQuestionCategoryDesc_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Get Question To Set ChildQuestion
        /// </summary>
        public static string GetQuestionToSetChildQuestion
        {
            // Returns [owner].[eForms_GetQuestionToSetChildQuestion_suffix]. The same branch logic
            // applies: only an exact DB2 match upper-cases.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetQuestionToSetChildQuestion_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetQuestionToSetChildQuestion_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetQuestionToSetChildQuestion_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Get Transaction Ids By SO and SOS
        /// </summary>
        public static string GetTransactionIdsBySOandSOS
        {
            // Extends the GetTransactionIds segment with BySOandSOS. With owner dbo and suffix t
            // the result is [dbo].[eForms_GetTransactionIdsBySOandSOS_t].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionIdsBySOandSOS_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionIdsBySOandSOS_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionIdsBySOandSOS_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get Activity
        /// </summary>
        public static string GetActivity
        {
            // Returns [owner].[eForms_GetActivity_suffix]. It is independent of
            // GetActivityTypesByModule and GetTemplateInfoByActivity, which build other names.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetActivity_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetActivity_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetActivity_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Save Uploaded data for common files
        /// </summary>
        public static string SaveFileUploadCommonData
        {
            // The property name differs from the object segment: it returns
            // eForms_SaveFileUploadDetails with the suffix. Compare SaveUploadedFileDetails and
            // GetFileUploadDetails.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveFileUploadDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveFileUploadDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveFileUploadDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Builds [owner].[eForms_SaveAnnotationDetails_suffix]. GetAnnotations further down is its
        /// read-side counterpart by name only.
        /// </summary>
        public static string SaveAnnotationDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SaveAnnotationDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SaveAnnotationDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SaveAnnotationDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Standard pattern. Under DB2 it becomes [OWNER].[EFORMS_UPDATESTAGINGFILEPATH_SUFFIX].
        /// </summary>
        public static string UpdateStagingFilePath
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateStagingFilePath_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateStagingFilePath_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateStagingFilePath_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// The segment uses the capitalisation GetIDMFileUploadStatus. For non-DB2 providers that
        /// casing is kept, and under DB2 it becomes GETIDMFILEUPLOADSTATUS.
        /// </summary>
        public static string GetIDMFileUploadStatus
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetIDMFileUploadStatus_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetIDMFileUploadStatus_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetIDMFileUploadStatus_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Here the segment is spelled UpdateIdmFileUploadStatus, with Idm rather than IDM. The
        /// difference disappears only under the DB2 upper-casing.
        /// </summary>
        public static string UpdateIdmFileUploadStatus
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateIdmFileUploadStatus_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateIdmFileUploadStatus_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateIdmFileUploadStatus_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Get Static Key and Value based on DatasourceName
        /// </summary>
        public static string GetStaticKeyValueByDataSourceName
        {
            // With owner dbo and suffix k the SqlClient result is
            // [dbo].[eForms_GetStaticKeyValueByDataSourceName_k]. It is separate from
            // GetStaticDataSourceName.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetStaticKeyValueByDataSourceName_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetStaticKeyValueByDataSourceName_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetStaticKeyValueByDataSourceName_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Check Whether Control Exits
        /// </summary>
        public static string CheckControlExist
        {
            // Returns [owner].[eForms_CheckControlExist_suffix]. It is built the same way as the
            // retrieval names and uses the same provider branches.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_CheckControlExist_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_CheckControlExist_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_CheckControlExist_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Get Template Report Numbering Flag
        /// </summary>
        public static string GetTemplateReportNumberingFlag
        {
            // Standard owner-plus-sPSuffix name. The getter ends in a blank line before its
            // closing brace, which has no effect on the result.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateReportNumberingFlag_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateReportNumberingFlag_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateReportNumberingFlag_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Get Orientation
        /// </summary>
        public static string GetOrientation
        {
            // Returns [owner].[eForms_GetOrientation_suffix]. Under IBM.Data.DB2 this becomes
            // [OWNER].[EFORMS_GETORIENTATION_SUFFIX].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetOrientation_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetOrientation_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetOrientation_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Get File Upload Details
        /// </summary>
        public static string GetFileUploadDetails
        {
            // The object segment is eForms_GetFileUploadDetails. It is a separate name from
            // GetTransactionsFileUploadDetails and from the save name built by
            // SaveFileUploadCommonData.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetFileUploadDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetFileUploadDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetFileUploadDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets the file details for the given file id.
        /// </summary>
        public static string eForms_GetFileDetailsByFileId
        {
            // The property name itself starts with eForms_, unlike its neighbours, but the result
            // follows the usual pattern: [owner].[eForms_GetFileDetailsByFileId_suffix].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetFileDetailsByFileId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetFileDetailsByFileId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetFileDetailsByFileId_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get Localization Data
        /// </summary>
        public static string GetLocalizationData
        {
            // The property is called GetLocalizationData, while the object segment is
            // eForms_GetLocalizationByLanguageCode. Searching for a GetLocalizationData object
            // will not match this result.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationByLanguageCode_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetLocalizationByLanguageCode_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationByLanguageCode_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Get Template Transactions
        /// </summary>
        public static string GetTemplateTransactionList
        {
            // The property ends in List, but the object segment is the singular
            // eForms_GetTemplateTransaction followed by the suffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateTransaction_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateTransaction_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateTransaction_" + sPSuffix + "]";
                }
            }

        }
        /// <summary>
        /// Get Template Information by Activity
        /// </summary>
        public static string GetTemplateInfoByActivity
        {
            // Returns [owner].[eForms_GetTemplateInfoByActivity_suffix]. This is a different
            // object from GetTemplateInfo, which omits ByActivity.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateInfoByActivity_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateInfoByActivity_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateInfoByActivity_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get File Path 
        /// </summary>
        public static string GetFilePath
        {
            // Standard pattern. With owner dbo and suffix f the result is
            // [dbo].[eForms_GetFilePath_f]; under DB2 it is [DBO].[EFORMS_GETFILEPATH_F].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetFilePath_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetFilePath_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetFilePath_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Save file  details
        /// </summary>
        public static string SaveFile
        {
            // One of three names built without any suffix, and one of two using the eJob_ prefix
            // instead of eForms_. Its result is [owner].[eJob_SaveFile], so changing sPSuffix does
            // not affect it.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eJob_SaveFile]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eJob_SaveFile]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eJob_SaveFile]";
                }
            }
        }

        /// <summary>
        /// Get Template Data To Export
        /// </summary>
        public static string GetTemplateDataToExport
        {
            // Returns [owner].[eForms_GetTemplateDataToExport_suffix]. AddImportedForm below
            // builds its own separate name with the same suffix.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateDataToExport_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTemplateDataToExport_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTemplateDataToExport_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Add Imported Form: the export of GetTemplateDataToExport saved as a new form in the eForms database
        /// </summary>
        public static string AddImportedForm
        {
            // Built with sPSuffix like GetTemplateDataToExport, so both names follow the same
            // suffix. Under DB2 it is [OWNER].[EFORMS_ADDIMPORTEDFORM_SUFFIX].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_AddImportedForm_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_AddImportedForm_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_AddImportedForm_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Get Annotations
        /// </summary>
        public static string GetAnnotations
        {
            // Standard pattern. The object segment is GetAnnotations, distinct from
            // SaveAnnotationDetails.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetAnnotations_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetAnnotations_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetAnnotations_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Get Picture Details
        /// </summary>
        public static string GetPictureDetails
        {
            // Returns [owner].[eForms_GetPictureDetails_suffix]. As with the others, only an exact
            // IBM.Data.DB2 provider capitalises it.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetPictureDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetPictureDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetPictureDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Get Transaction Data by User Or Equipment
        /// </summary>
        public static string GetTransactionByUserOrEquip
        {
            // With owner dbo and suffix u the result is
            // [dbo].[eForms_GetTransactionByUserOrEquip_u]. The history variant below differs only
            // by inserting History.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionByUserOrEquip_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionByUserOrEquip_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionByUserOrEquip_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Get Transaction History Data by User Or Equipment (created by,created by role)
        /// </summary>
        public static string GetTransactionHistoryByUserOrEquip
        {
            // Inserts History into the segment of GetTransactionByUserOrEquip. Both use sPSuffix
            // and the same branches.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionHistoryByUserOrEquip_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionHistoryByUserOrEquip_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionHistoryByUserOrEquip_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Delete Template Transaction
        /// </summary>
        public static string DeleteTransaction
        {
            // Returns [owner].[eForms_DeleteTransaction_suffix]. It is separate from
            // DeleteTemplate and DeleteFileDetails.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeleteTransaction_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeleteTransaction_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeleteTransaction_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get Role by Id
        /// </summary>
        public static string GetRoleById
        {
            // Standard owner-plus-sPSuffix construction. Under DB2 it gives
            // [OWNER].[EFORMS_GETROLEBYID_SUFFIX].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetRoleById_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetRoleById_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetRoleById_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Check All files are available
        /// </summary>
        public static string CheckAllFilesUploaded
        {
            // The object segment is eForms_CheckAllFilesUploaded. It differs from
            // checkAllFilesAvailable, which uses a lower-case c and Available.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_CheckAllFilesUploaded_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_CheckAllFilesUploaded_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_CheckAllFilesUploaded_" + sPSuffix + "]";
                }
            }

        }
        /// <summary>
        /// Get BannerUrl By SC 
        /// </summary>
        public static string GetBannerUrlBySC
        {
            // Returns [owner].[eForms_GetBannerUrlBySC_suffix]. It is a different object from
            // GetReportBannerData.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetBannerUrlBySC_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetBannerUrlBySC_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetBannerUrlBySC_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Get ReportGenerate Status Flag 
        /// </summary>
        public static string GetReportGenerateStatusFlag
        {
            // Built with sPSuffix; the segment is GetReportGenerateStatusFlag. The update
            // counterpart below drops the word Flag in its object name.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetReportGenerateStatusFlag_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetReportGenerateStatusFlag_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetReportGenerateStatusFlag_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Update ReportGenerate Status Flag 
        /// </summary>
        public static string UpdateReportGenerateStatusFlag
        {
            // The property ends in Flag, but the object segment is
            // eForms_UpdateReportGenerateStatus without Flag. The suffix follows the usual
            // underscore.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateReportGenerateStatus_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateReportGenerateStatus_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateReportGenerateStatus_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get dependent questions by paranswerid
        /// </summary>
        public static string GetDependentQueByParAnsId
        {
            // Returns [owner].[eForms_GetDependentQueByParAnsId_suffix]. Compare
            // GetChildQueByParQueId, which is a separate object.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetDependentQueByParAnsId_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetDependentQueByParAnsId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetDependentQueByParAnsId_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Update IdmPID based on FileId
        /// </summary>
        public static string UpdateIdmPID
        {
            // Standard pattern. With owner dbo and suffix p the result is
            // [dbo].[eForms_UpdateIdmPID_p]; under DB2 it becomes [DBO].[EFORMS_UPDATEIDMPID_P].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateIdmPID_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateIdmPID_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateIdmPID_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Delete Selected file details
        /// </summary>
        public static string DeleteFileDetails
        {
            // Returns [owner].[eForms_DeleteFileDetails_suffix]. It is separate from
            // UploadedFileDeletedStatus, which names eForms_UpdateFileDeletedStatus.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_DeleteFileDetails_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_DeleteFileDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_DeleteFileDetails_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Update File Upload Data On Regenerate Report
        /// </summary>
        public static string UpdateFileUploadDataOnRegenerateReport
        {
            // The longest segment style here is copied verbatim:
            // eForms_UpdateFileUploadDataOnRegenerateReport with the suffix. Only DB2 changes its
            // case.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateFileUploadDataOnRegenerateReport_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateFileUploadDataOnRegenerateReport_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateFileUploadDataOnRegenerateReport_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Update Template Transaction On Report Regeneration
        /// </summary>
        public static string UpdateTemplateTransactionOnReportRegeneration
        {
            // Pairs by name with UpdateFileUploadDataOnRegenerateReport. Both use sPSuffix and
            // identical branch logic.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateTransactionOnReportRegeneration_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateTemplateTransactionOnReportRegeneration_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateTemplateTransactionOnReportRegeneration_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// check all files are available in DB for report generation
        /// </summary>
        public static string checkAllFilesAvailable
        {
            // The property and segment both begin with a lower-case c. Non-DB2 providers keep
            // eForms_checkAllFilesAvailable as written, and DB2 turns it into
            // EFORMS_CHECKALLFILESAVAILABLE.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_checkAllFilesAvailable_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_checkAllFilesAvailable_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_checkAllFilesAvailable_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get Purpose Mappings
        /// </summary>
        public static string getPurposeMappings
        {
            // Switches to the eInspectionPlus_ prefix and eInspSPSuffix. With owner dbo and
            // inspection suffix i the result is [dbo].[eInspectionPlus_GetPurposeMappings_i], and
            // sPSuffix plays no part.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetPurposeMappings_" + eInspSPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetPurposeMappings_" + eInspSPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetPurposeMappings_" + eInspSPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get SO Config Detail
        /// </summary>
        public static string getSOConfigDetail
        {
            // Uses eInspSPSuffix like getPurposeMappings. Under DB2 it returns
            // [OWNER].[EINSPECTIONPLUS_GETSOCONFIGDETAIL_SUFFIX], where the suffix comes from the
            // inspection argument.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetSOConfigDetail_" + eInspSPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetSOConfigDetail_" + eInspSPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetSOConfigDetail_" + eInspSPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get All Purposes
        /// </summary>
        public static string getAllPurposes
        {
            // Third eInspectionPlus name and third reader of eInspSPSuffix. It is built the same
            // way as the other two.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetAllPurposes_" + eInspSPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetAllPurposes_" + eInspSPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetAllPurposes_" + eInspSPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Back to the eForms_ prefix and sPSuffix. It returns
        /// [owner].[eForms_GetLocalizationValue_suffix].
        /// </summary>
        public static string GetLocalizationValue
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationValue_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetLocalizationValue_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationValue_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Returns [owner].[eForms_SetLocalizationList_suffix]. It is a separate object from
        /// GetLocalizationList, which differs in its verb.
        /// </summary>
        public static string SetLocalizationList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SetLocalizationList_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SetLocalizationList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SetLocalizationList_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Standard pattern. With owner dbo and suffix e the result is
        /// [dbo].[eForms_GetERPCultureCodes_e]; under DB2 it is
        /// [DBO].[EFORMS_GETERPCULTURECODES_E].
        /// </summary>
        public static string GetERPCultureCodes
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetERPCultureCodes_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetERPCultureCodes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetERPCultureCodes_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Get Localization Table Coulmn List
        /// </summary>
        public static string GetLocalizationColumns
        {
            // Returns [owner].[eForms_GetLocalizationColumns_suffix]. It is built like the other
            // localization names.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationColumns_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetLocalizationColumns_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationColumns_" + sPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Add new locale in Localization table
        /// </summary>
        public static string SetNewLangauge
        {
            // The segment is spelled SetNewLangauge and is used as spelled. Under DB2 it becomes
            // SETNEWLANGAUGE.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SetNewLangauge_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SetNewLangauge_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SetNewLangauge_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Get All Localization Data
        /// </summary>
        public static string GetLocalizationAllData
        {
            // Returns [owner].[eForms_GetLocalizationAllData_suffix]. It is distinct from
            // GetLocalizationData, whose object is eForms_GetLocalizationByLanguageCode.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationAllData_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetLocalizationAllData_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetLocalizationAllData_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Gets the repeater question list with its answer counts.
        /// </summary>
        public static string GetRepeaterQuestions
        {
            // Standard owner-plus-sPSuffix construction. The result is only a name and carries no
            // question or count data itself.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetRepeaterQuestions_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetRepeaterQuestions_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetRepeaterQuestions_" + sPSuffix + "]";
                }
            }

        }


        /// <summary>
        /// Search Custom Data
        /// </summary>
        public static string SearchCustomData
        {
            // Returns [owner].[eForms_SearchCustomData_suffix]. The blank line before the branch
            // does not change behaviour.
            get
            {

                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_SearchCustomData_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_SearchCustomData_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_SearchCustomData_" + sPSuffix + "]";
                }

            }

        }

        /// <summary>
        /// Gets the Uploaded Files by User.
        /// </summary>
        public static string GetUploadedFiles
        {
            // With owner dbo and suffix g the SqlClient result is
            // [dbo].[eForms_GetUploadedFiles_g]. The ByTransactionId variant below extends this
            // segment.
            get
            {

                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetUploadedFiles_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetUploadedFiles_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetUploadedFiles_" + sPSuffix + "]";
                }

            }

        }

        /// <summary>
        /// Gets the Uploaded Files by TransactionId.
        /// </summary>
        public static string GetUploadedFilesByTransactionId
        {
            // Appends ByTransactionId to the GetUploadedFiles segment. Both names share owner,
            // provider and suffix.
            get
            {

                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetUploadedFilesByTransactionId_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetUploadedFilesByTransactionId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetUploadedFilesByTransactionId_" + sPSuffix + "]";
                }

            }

        }

        /// <summary>
        /// Updates the Uploaded File deleted status
        /// </summary>
        public static string UploadedFileDeletedStatus
        {
            // The property is called UploadedFileDeletedStatus, but the object segment is
            // eForms_UpdateFileDeletedStatus, which begins with Update.
            get
            {

                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateFileDeletedStatus_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateFileDeletedStatus_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateFileDeletedStatus_" + sPSuffix + "]";
                }

            }

        }

        /// <summary>
        /// Gets Employee List by CompanyCode.
        /// </summary>
        public static string GetEmployeeListInsp
        {
            // Uses the eInspectionPlus_ prefix with eInspSPSuffix. Its object segment is
            // GetEmployeeListByCompany, the same segment the next two properties use under other
            // prefixes.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEmployeeListByCompany_" + eInspSPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEmployeeListByCompany_" + eInspSPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEmployeeListByCompany_" + eInspSPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Gets Employee List by CompanyCode.
        /// </summary>
        public static string GetEmployeeListServiceTech
        {
            // Same segment as GetEmployeeListInsp, but with the eServiceTech_ prefix and
            // eSTSPSuffix. With owner dbo and suffix 7 it returns
            // [dbo].[eServiceTech_GetEmployeeListByCompany_7].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eServiceTech_GetEmployeeListByCompany_" + eSTSPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eServiceTech_GetEmployeeListByCompany_" + eSTSPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eServiceTech_GetEmployeeListByCompany_" + eSTSPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Gets Employee List by CompanyCode.
        /// </summary>
        public static string GetEmployeeListELogistics
        {
            // Uses the eLogistics_ prefix but reads eSTSPSuffix, the same suffix as
            // GetEmployeeListServiceTech. Changing that constructor argument therefore changes
            // both names together.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eLogistics_GetEmployeeListByCompany_" + eSTSPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eLogistics_GetEmployeeListByCompany_" + eSTSPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eLogistics_GetEmployeeListByCompany_" + eSTSPSuffix + "]";
                }
            }

        }

        /// <summary>
        /// Saves notification data to the staging table
        /// </summary>
        public static string SetNotificationStagging
        {
            // The second eJob_ name, built without any suffix: [owner].[eJob_SaveNotification].
            // The property spelling SetNotificationStagging differs from the object segment.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eJob_SaveNotification]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eJob_SaveNotification]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eJob_SaveNotification]";
                }
            }
        }



        /// <summary>
        /// Update Document Id based on FileId
        /// </summary>
        public static string UpdateDocumentId
        {
            // Returns [owner].[eForms_UpdateDocumentId_suffix]. It is separate from UpdateIdmPID,
            // even though both are keyed by file in their summaries.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateDocumentId_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateDocumentId_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateDocumentId_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Gets file uploaded details for the given transaction id.
        /// </summary>
        public static string GetTransactionsFileUploadDetails
        {
            // The object segment is eForms_GetTransactionsFileUploadDetails, with the plural
            // Transactions. It is a different name from GetFileUploadDetails.
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionsFileUploadDetails_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_GetTransactionsFileUploadDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_GetTransactionsFileUploadDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Update DRASAVEL File Path
        /// </summary>
        public static string UpdateDRASAVELFilePath
        {
            // Standard pattern to the end of the class. With owner dbo and suffix z the result is
            // [dbo].[eForms_UpdateDRASAVELFilePath_z], and under DB2 it is
            // [DBO].[EFORMS_UPDATEDRASAVELFILEPATH_Z].
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eForms_UpdateDRASAVELFilePath_" + sPSuffix + "]";

                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eForms_UpdateDRASAVELFilePath_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eForms_UpdateDRASAVELFilePath_" + sPSuffix + "]";
                }
            }

        }

    }


}
