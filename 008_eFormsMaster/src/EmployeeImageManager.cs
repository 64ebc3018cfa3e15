/*
 * Stores, lists, blanks and bulk-saves employee images for one tenant, reading and writing image
 * rows through a generic repository and resolving user names through a user repository. Every
 * public method follows the same pattern: it checks whether tracing is on for the tenant and user,
 * logs a start entry with its parameters, does the repository work, logs an end entry, and on an
 * exception writes an exception entry and rethrows. The parameter text lives in an instance field,
 * so a value stored by one call stays there for later calls on the same object.
 */
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Master;
using eForms.Notification;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace eForms.Master
{
    /// <summary>
    /// Paging, filtering and sorting of the employee list are handed to EmployeeManager, and this
    /// class joins its result with the image rows.
    /// </summary>
    public class EmployeeImageManager
    {
        GenericRepository<MstEmployeeImage> _repoEmpImage;
        GenericRepository<MstUser> _repoUser;
        /// <summary>
        /// Used only to build an NLogger in the constructor; all logging afterwards goes through
        /// NLogger's static members.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Serialized parameters of a logged call. Exception handlers rebuild it only when it is
        /// still empty, so any value set earlier on this instance is reused.
        /// </summary>
        string methodInput = string.Empty;
        /// <summary>
        /// Layer tag passed as the source of every log entry written here.
        /// </summary>
        string source = "BAL";


        /// <summary>
        /// Keeps both repositories and the cache. The NLogger built from the cache is not stored
        /// anywhere.
        /// </summary>
        public EmployeeImageManager(GenericRepository<MstEmployeeImage> repoEmpImage,GenericRepository<MstUser> repoUser, IDistributedCache distributedCache)
        {
            try
            {
                _repoEmpImage = repoEmpImage;
                _repoUser = repoUser;
                _distributedCache = distributedCache;
                NLogger nLogger = new NLogger(_distributedCache);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the active image row whose code matches employeeCode. If there is no such row,
        /// it returns an empty EmployeeImageView rather than null. EmployeeName is left blank and
        /// TotalCount is 0 because no employee record is read.
        /// </summary>
        public EmployeeImageView GetEmployeeImage(string userId, string tenantCode, string employeeCode)
        {
            try
            {
                // Logging is on only when API logging is on for the tenant and user tracing is on
                // for this user. A null userId is checked as an empty string.
                bool IsEnableNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userId ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (IsEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, employeeCode);
                    NLogger.AddLogDetails(0, tenantCode, userId ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                EmployeeImageView employeeImageView = new EmployeeImageView();
                IEnumerable<MstEmployeeImage> empImage = new List<MstEmployeeImage>();
                //get all images that is active in mstemployeeimage
                empImage = _repoEmpImage.Get(tenantCode, a => a.IsActive && a.EmployeeCode==employeeCode).ToList();
                // After ToList the sequence is never null. With no matching row, the default view
                // built above is returned.
                if (empImage != null && empImage.Count() > 0)
                {            
                    // SingleOrDefault throws when two active rows share the code; that exception
                    // is logged in the catch block and rethrown.
                    employeeImageView = empImage.Select(a =>
                    {
                        return new EmployeeImageView
                        {
                            EmployeeCode = a.EmployeeCode,
                            EmployeeName = "",
                            Company = a.Company,
                            ServiceCenter = a.ServiceCenter,
                            TotalCount = 0,
                            Image = a.ImageData,
                            ImageId=a.EmpImageId,
                            ImagePath=a.ImagePath
                        };

                    }).SingleOrDefault();
                }
                if (IsEnableNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, userId ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                return employeeImageView;
            }
            catch (Exception ex)
            {
                // Exception logging is checked apart from the trace flag, so an exception can be
                // logged even when no start entry was written. A rebuilt parameter string holds
                // tenantCode and userId.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, userId);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, userId ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
        /// <summary>
        /// Loads every active image of the tenant into memory once. It then takes one page of
        /// employees from EmployeeManager and builds one view per employee, so the result follows
        /// the employee page in size and order.
        /// </summary>
        public List<EmployeeImageView> GetEmployeeImages(string tenantCode, int pageNumber, int pageSize, string filter, string sortBy, string sortOrder, string company, string serviceCenterList, string currentUser)
        {
            try
            {
                // A null currentUser is checked as an empty string.
                bool IsEnableNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (IsEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, pageNumber, filter, sortBy, sortOrder, company, serviceCenterList);
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                List<EmployeeImageView> employeeImageView = new List<EmployeeImageView>();
                IEnumerable<MstEmployeeImage> employeeImage = new List<MstEmployeeImage>();
                //get all images that is active in mstemployeeimage
                employeeImage = _repoEmpImage.Get(tenantCode, a => a.IsActive).ToList();

                EmployeeManager employeeManager = new EmployeeManager();
                // Sort is passed as one string, e.g. sortBy "EmployeeName" and sortOrder "desc"
                // give "EmployeeName desc".
                List<EmployeeMain> employees = employeeManager.GetAllEmployees(tenantCode, pageNumber, pageSize, filter, sortBy + " " + sortOrder, company, serviceCenterList, currentUser);

                // A null or empty page yields an empty list, not null.
                if (employees != null && employees.Count > 0)
                {
                    foreach (EmployeeMain emp in employees)
                    {
                        // Codes are compared after trimming and upper-casing, so " e01" and "E01 "
                        // match. More than one active image for the same employee makes
                        // SingleOrDefault throw.
                        MstEmployeeImage image = employeeImage.Where(a => a.IsActive && a.EmployeeCode.Trim().ToUpper() == emp.EmployeeCode.Trim().ToUpper()).SingleOrDefault();
                        // Without an image, ImageId is 0 and the path, data and audit fields are
                        // null. CreatedBy and ModifiedBy are stored as strings and turned into
                        // user ids with Convert.ToInt32, with one user lookup each per imaged
                        // employee. Company comes from the company argument, and TotalCount is
                        // copied from the employee row.
                        employeeImageView.Add(new EmployeeImageView()
                        {
                            Company = company,
                            EmployeeCode = emp.EmployeeCode,
                            EmployeeName = emp.EmployeeName,
                            ServiceCenter = emp.ServiceCenter,
                            ImageId = image != null ? image.EmpImageId : 0,
                            ImagePath = image != null ? image.ImagePath : null,
                            Image = image != null ? image.ImageData : null,
                            CreatedBy = image != null ? _repoUser.GetbyId(Convert.ToInt32(image.CreatedBy), tenantCode).UserName : null,
                            CreatedOn = image?.CreatedOn,
                            ModifiedBy = image != null && image.ModifiedBy != null ? _repoUser.GetbyId(Convert.ToInt32(image.ModifiedBy), tenantCode).UserName : null,
                            ModifiedOn = image?.ModifiedOn,
                            TotalCount = emp.TotalCount
                        }
                        );
                    } 
                }
                // End entry is written only after every view is built; an exception skips it.
                if (IsEnableNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                return employeeImageView;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, pageNumber, filter, sortBy, sortOrder, company, serviceCenterList);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Keeps the row and its IsActive flag, but replaces the image data with an empty array and
        /// the path with an empty string. It returns 1 when the updated row comes back with an
        /// empty path, otherwise 0.
        /// </summary>
        public int DeleteImage(int imageId, string user, string tenantCode)
        {
            // Stays 0 unless the check after the update succeeds.
            int count = 0;
            try
            {
                //logging code
                bool IsEnableNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, user ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (IsEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), imageId, tenantCode, user);
                    NLogger.AddLogDetails(0, tenantCode, user ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                //get image to be deleted from the tenant database
                MstEmployeeImage empDeleteImage = new MstEmployeeImage();
                // If no row is returned for imageId, the next assignment throws, and the catch
                // block logs the exception and rethrows it.
                empDeleteImage = _repoEmpImage.GetbyId(imageId, tenantCode);
                empDeleteImage.ImageData= new byte [0];
                empDeleteImage.ImagePath = "";
                // GetEmployeeImages converts this value with Convert.ToInt32, so user must be a
                // numeric user id for the listing to resolve it.
                empDeleteImage.ModifiedBy = user;
                empDeleteImage.ModifiedOn = DateTime.UtcNow;
                MstEmployeeImage updatedEmpImage = _repoEmpImage.Update(empDeleteImage, imageId, tenantCode);
                // Success is judged from the row returned by Update, not from the entity sent to
                // it.
                if (String.IsNullOrEmpty(updatedEmpImage.ImagePath))
                {
                    count = 1;
                }
                if (IsEnableNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, user ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                return count;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), imageId, tenantCode, user);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, user ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Inserts or updates one image row per view and returns 1 only when every element is
        /// counted as saved, otherwise 0. For example, 3 views with 2 saved return 0. An empty list
        /// gives count 0 equal to Count 0, so it returns 1.
        /// </summary>
        public int UploadImage(List<EmployeeImageView> employeeImageView, string userName, string tenantCode)
        {
            try
            {
                bool IsEnableNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userName ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (IsEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), employeeImageView, tenantCode, userName);
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                int count = 0;
                MstEmployeeImage empImage;
                foreach (EmployeeImageView element in employeeImageView)
                {
                    // A fresh entity is used only on the insert path; the update path replaces it
                    // with the stored row.
                    empImage = new MstEmployeeImage();
                    //check if image is present for the employee code in mstemployeeimage
                    IEnumerable<MstEmployeeImage> existingImages = _repoEmpImage.GetWithFilter(tenantCode, x => x.EmployeeCode == element.EmployeeCode);
                    //if not found create a new entity
                    if (existingImages.Count() == 0)
                    {
                        
                        // New rows take company, service center and code from the view and start
                        // active, with creator and UTC creation time.
                        empImage.ImageData = element.Image;
                        empImage.ImagePath = element.ImagePath;
                        empImage.Company = element.Company;
                        empImage.ServiceCenter = element.ServiceCenter;
                        empImage.EmployeeCode = element.EmployeeCode;
                        empImage.IsActive = true;
                        empImage.CreatedBy = userName;
                        empImage.CreatedOn = DateTime.UtcNow;
                        empImage = _repoEmpImage.Insert(empImage, tenantCode);
                        // A nonzero key on the returned entity is taken as proof that the insert
                        // happened.
                        if (empImage.EmpImageId != 0)
                        {
                            count = count + 1;
                        }
                    }
                    else
                    {
                        //if found update the entity
                        empImage = existingImages.SingleOrDefault();
                        // Updates overwrite only the image data and path, reactivate the row and
                        // stamp the modifier; company and service center stay as stored.
                        empImage.ImageData = element.Image;
                        empImage.ImagePath = element.ImagePath;
                        empImage.IsActive = true;
                        empImage.ModifiedBy = userName;
                        empImage.ModifiedOn = DateTime.UtcNow;
                        empImage = _repoEmpImage.Update(empImage, empImage.EmpImageId, tenantCode);
                        // Counted when the entity returned by Update carries a modification time.
                        if (empImage.ModifiedOn.HasValue)
                        {
                            count = count + 1;
                        }
                    }
                }
                
                //if count matches to the total employee counts return 1
                if (count == employeeImageView.Count)
                {
                    // End entry is logged only on full success; returning 0 writes no end entry.
                    if (IsEnableNLog)
                    {
                        NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                    }
                    return 1;
                }
                // Partial save: rows already inserted or updated stay saved, and the caller only
                // sees 0.
                return 0;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // A rebuilt parameter string holds only the view list.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), employeeImageView);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
    }
}
