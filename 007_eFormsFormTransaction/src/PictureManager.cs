/*
 * Stores a signature image sent as base64 text in a per-tenant folder under a unique numbered file
 * name, records signature metadata through a stored procedure, and reads back the signatures saved
 * for a transaction. Each database call works through the DBHelper the caller passes in, and the
 * class keeps no state of its own.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Master;
using eForms.Model.FormEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;

namespace eForms.FormTransaction
{
    public class PictureManager
    {
        /// <summary>
        /// Returns only the file name, without the folder. For example, transaction 42 and signer
        /// "A/B Testing Co" are cut to "A/B Testin", then cleaned to "A_B Testin". The result is
        /// "42_A_B Testin_1.jpg", or "_2" and upwards if that name already exists. A transaction id
        /// of 0 leaves the prefix empty, which gives "_A_B Testin_1.jpg".
        /// </summary>
        public string SaveSignatureFile(int transactionId, string signername, string base64String, string tenantCode, AppConfigManager configManager, string currentUser, int moduleId)
        {
            MemoryStream ms = null;
            char[] invalidFileNameChars = { '/', ':', '*', '?', '\"', '<', '>', '|', '\\', '#' };
            string fileName = string.Empty;
            try
            {
                // The configured path is joined to the file name with no separator added, so the
                // value must already end with one.
                string path = configManager.GetAppConfigByKey("TemplateSignatueLocation",
                                                                                    tenantCode, currentUser, moduleId).Value;
                string transctionNumber = string.Empty;
                if (transactionId != 0)
                {
                    transctionNumber = transactionId.ToString();
                }
                // Cutting to 10 characters before the replacements keeps the name part at most 10
                // characters, because each replacement swaps one character for one.
                if (signername.Length > 10)
                {
                    signername = signername.Substring(0, 10);
                }
                for (int i = 0; i < invalidFileNameChars.Length; i++)
                {
                    if (signername != null)
                    {
                        signername = signername.Replace(invalidFileNameChars[i], '_');
                    }
                }
                string filePathName = transctionNumber + "_" + signername;
                DirectoryFileManager dflFile = new DirectoryFileManager();

                dflFile._filePath = path;
                // The folder is created before probing for existing files, so the first save for a
                // tenant has somewhere to write.
                dflFile.createDirectory();
                int count = 1;
                dflFile._filePath = path + filePathName + "_" + count + ".jpg";
                // Raises the counter until a free name is found, so earlier signatures from the
                // same signer on the same transaction are kept.
                while (dflFile.checkFileExist())
                {
                    count = count + 1;
                    dflFile._filePath = path + filePathName + "_" + count + ".jpg";
                }
                // Bad base64 or bytes that are not an image throw here or in Image.FromStream. The
                // catch rethrows the exception, so no file name is returned.
                var Bytes = Convert.FromBase64String(base64String);
                using (ms = new MemoryStream(Bytes, 0, Bytes.Length))
                {
                    ms.Write(Bytes, 0, Bytes.Length);
                    // Write leaves the position at the end of the stream, so it is reset to let
                    // FromStream read the image from the start.
                    ms.Position = 0;
                    Image image = Image.FromStream(ms, true);
                    image.Save(path + filePathName + "_" + count + ".jpg");
                }

                fileName = filePathName + "_" + count + ".jpg";
            }
            catch (Exception)
            {
                throw;
            }
            return fileName;
        }

        /// <summary>
        /// Always returns true, so a failure only reaches the caller as an exception from
        /// ExecuteScalar. A question id or answer id of 0 marks a signature that is not tied to a
        /// question or answer.
        /// </summary>
        public bool SaveSignatureInfoInDB(int transactionID, int company, string signatureType, string signerName, string signatureUrl, DateTime signatureDate, string userId, DBHelper dBHelper, int questionId = 0, int answerId = 0)
        {
            List<DbParameter> parameterList = new()
            {
                dBHelper.GetParameter(DBParameterLocal.TransactionId,transactionID),
                dBHelper.GetParameter(DBParameterLocal.Company,company),
                dBHelper.GetParameter(DBParameterLocal.SignatureType,signatureType),
                dBHelper.GetParameter(DBParameterLocal.SignerName,signerName),
                dBHelper.GetParameter(DBParameterLocal.SignatureUrl,signatureUrl),
                dBHelper.GetParameter(DBParameterLocal.SignatureDate,signatureDate),
                dBHelper.GetParameter(DBParameterLocal.QuestionId,Convert.ToInt32(questionId)),
                dBHelper.GetParameter(DBParameterLocal.AnswerId,Convert.ToInt32(answerId)),
                dBHelper.GetParameter(DBParameterLocal.CreatedBy,userId),
                dBHelper.GetParameter(DBParameterLocal.CreatedOn, DateTime.UtcNow)
            };
            dBHelper.ExecuteScalar(DBPropertyLocal.SaveTemplateSignature, parameterList);
            return true;
        }
        /// <summary>
        /// Reads only the first table of the result. If there is no data set or no tables, the
        /// method returns an empty list rather than null.
        /// </summary>
        public List<SignatureDetails> GetSignaturesByTransaction(int transactionId, DBHelper dBHelper)
        {
            List<SignatureDetails> objSignatureDetail = new List<SignatureDetails>();
            List<DbParameter> parameterList = new List<DbParameter>() {
                dBHelper.GetParameter(DBParameterLocal.TransactionId,transactionId)
            };
            var signDetail = dBHelper.GetDataSet(DBPropertyLocal.GetSinatureByTransaction, parameterList, CommandType.StoredProcedure);
            if (signDetail != null && signDetail.Tables.Count > 0)
            {
                for (int i = 0; i < signDetail.Tables[0].Rows.Count; i++)
                {
                    SignatureDetails objSignatureRow = new SignatureDetails();

                    // The id is parsed from its text form, so a null or non-numeric value throws.
                    objSignatureRow.templateSignatureId = Convert.ToInt32(signDetail.Tables[0].Rows[i]["TemplateSignatureId"].ToString());
                    objSignatureRow.signerName = signDetail.Tables[0].Rows[i]["SignerName"].ToString();
                    objSignatureRow.signatureType = signDetail.Tables[0].Rows[i]["SignatureType"].ToString();
                    objSignatureRow.signatureURL = signDetail.Tables[0].Rows[i]["SignatureUrl"].ToString();
                    // The date stays a string in the format that ToString gives for the current
                    // culture.
                    objSignatureRow.signatureDate = signDetail.Tables[0].Rows[i]["SignatureDate"].ToString();
                    // A null or DBNull question id or answer id becomes 0, the same default
                    // SaveSignatureInfoInDB writes when a signature has none.
                    objSignatureRow.questionId = ((signDetail.Tables[0].Rows[i]["QuestionId"]) != null && (signDetail.Tables[0].Rows[i]["QuestionId"]) != DBNull.Value) ? Convert.ToInt32(signDetail.Tables[0].Rows[i]["QuestionId"]) : 0;
                    objSignatureRow.answerId = ((signDetail.Tables[0].Rows[i]["AnswerId"]) != null && (signDetail.Tables[0].Rows[i]["AnswerId"]) != DBNull.Value) ? Convert.ToInt32(signDetail.Tables[0].Rows[i]["AnswerId"]) : 0;
                    objSignatureDetail.Add(objSignatureRow);
                }
            }
            return objSignatureDetail;
        }
    }
}
