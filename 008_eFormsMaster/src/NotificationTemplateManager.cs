/*
 * Converts notification template records between the stored MstNotificationTemplate entity and the
 * NotificationTemplate model, and sends every read and write through one injected
 * GenericRepository. Each call names its tenant through a tenantCode argument. The read methods
 * copy entity fields into new model objects. Add and Edit work the other way: they copy the model
 * into a new entity, pass it to the repository, then copy the returned entity back onto the
 * caller's own model object. Each method wraps its work in a try block that rethrows unchanged, so
 * repository exceptions reach the caller as they are. Nothing is cached; every call goes to the
 * repository.
 */
namespace eForms.Master
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Extensions.Caching.Distributed;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Logging;
    using eForms.Model.Master;

    public class NotificationTemplateManager
    {
        /// <summary>
        /// Repository behind all five public methods; the tenant is not fixed when the object is
        /// built but chosen per call by the tenantCode each method forwards.
        /// </summary>
        private GenericRepository<MstNotificationTemplate> objNotificationTemplate;
        /// <summary>
        /// In this class the cache is read only in the constructor, where it is handed to NLogger.
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        private bool addNLog;
        private string methodInput = string.Empty;
        private string source = "BAL";

        /// <summary>
        /// Stores the injected repository and cache without null checks, so a null repository shows
        /// up only as an exception at the first data call.
        /// </summary>
        public NotificationTemplateManager(GenericRepository<MstNotificationTemplate> repoNotificationTemplate, IDistributedCache distributedCache)
        {
            try
            {
                this.objNotificationTemplate = repoNotificationTemplate;
                this._distributedCache = distributedCache;
                // An NLogger is built with the same distributed cache; the object is held only in
                // a local variable.
                NLogger nLogger = new NLogger(this._distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all Notification Templates
        /// </summary>
        /// <returns>List of Notification Templates</returns>
        public List<NotificationTemplate> GetNotificationTemplate(string tenantCode)
        {
            // The catch rethrows with a bare throw, which keeps the original stack trace; every
            // method in this class follows the same pattern.
            try
            {
                List<NotificationTemplate> notificationTemplateList = new List<NotificationTemplate>();
                IEnumerable<MstNotificationTemplate> modelNotificationTemplateList = new List<MstNotificationTemplate>();
                // GetAll is enumerated once, and each entity becomes a new NotificationTemplate
                // with its fifteen fields copied one by one. A field added to both types must also
                // be added here, or it will come back with its default value.
                foreach (var item in objNotificationTemplate.GetAll(tenantCode))
                {
                    NotificationTemplate notificationTemplate = new NotificationTemplate();
                    notificationTemplate.NotificationTemplateId = item.NotificationTemplateId;
                    notificationTemplate.NotificationTemplateScope = item.NotificationTemplateScope;
                    notificationTemplate.NotificationTypeId = item.NotificationTypeId;
                    notificationTemplate.FunctionalPointId = item.FunctionalPointId;
                    notificationTemplate.Culture = item.Culture;
                    notificationTemplate.Company = item.Company;
                    notificationTemplate.ServiceCenter = item.ServiceCenter;
                    notificationTemplate.Cc = item.Cc;
                    notificationTemplate.Subject = item.Subject;
                    notificationTemplate.Body = item.Body;
                    notificationTemplate.Send = item.Send;
                    notificationTemplate.CreatedOn = item.CreatedOn;
                    notificationTemplate.CreatedBy = item.CreatedBy;
                    notificationTemplate.ModifiedOn = item.ModifiedOn;
                    notificationTemplate.ModifiedBy = item.ModifiedBy;
                    notificationTemplateList.Add(notificationTemplate);
                }

                // An empty repository result gives an empty list, never null, and the order is
                // whatever order GetAll yields, because nothing here sorts or filters.
                return notificationTemplateList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Notification template by Id
        /// </summary>
        /// <param name="notificationTemplateId">notificationTemplateId</param>
        /// <returns>Notification template by Id</returns>
        public NotificationTemplate GetNotificationTemplateById(int notificationTemplateId, string tenantCode)
        {
            try
            {
                // The model is created before the lookup, so an id with no row returns a
                // default-constructed NotificationTemplate instead of null; callers cannot detect
                // a missing row by testing for null.
                NotificationTemplate notificationTemplate = new NotificationTemplate();
                MstNotificationTemplate modelNotificationTemplate = new MstNotificationTemplate();
                modelNotificationTemplate = objNotificationTemplate.GetbyId(notificationTemplateId, tenantCode);
                // Fields are copied only when the repository found a row; otherwise the empty
                // model from above is returned as is.
                if (modelNotificationTemplate != null)
                {
                    notificationTemplate.NotificationTemplateId = modelNotificationTemplate.NotificationTemplateId;
                    notificationTemplate.NotificationTemplateScope = modelNotificationTemplate.NotificationTemplateScope;
                    notificationTemplate.NotificationTypeId = modelNotificationTemplate.NotificationTypeId;
                    notificationTemplate.FunctionalPointId = modelNotificationTemplate.FunctionalPointId;
                    notificationTemplate.Culture = modelNotificationTemplate.Culture;
                    notificationTemplate.Company = modelNotificationTemplate.Company;
                    notificationTemplate.ServiceCenter = modelNotificationTemplate.ServiceCenter;
                    notificationTemplate.Cc = modelNotificationTemplate.Cc;
                    notificationTemplate.Subject = modelNotificationTemplate.Subject;
                    notificationTemplate.Body = modelNotificationTemplate.Body;
                    notificationTemplate.Send = modelNotificationTemplate.Send;
                    notificationTemplate.CreatedOn = modelNotificationTemplate.CreatedOn;
                    notificationTemplate.CreatedBy = modelNotificationTemplate.CreatedBy;
                    notificationTemplate.ModifiedOn = modelNotificationTemplate.ModifiedOn;
                    notificationTemplate.ModifiedBy = modelNotificationTemplate.ModifiedBy;
                }

                return notificationTemplate;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Insert Notification template in data base
        /// </summary>
        /// <param name="notificationTemplate">notification template</param>
        /// <returns>notification template object with autoincreatemnt id property</returns>
        public NotificationTemplate Add(NotificationTemplate notificationTemplate, string tenantCode)
        {
            try
            {
                // NotificationTemplateId is not copied into the new entity; the id is read back
                // from the entity that Insert returns.
                MstNotificationTemplate newnotificationTemplate = new MstNotificationTemplate();
                newnotificationTemplate.NotificationTemplateScope = notificationTemplate.NotificationTemplateScope;
                newnotificationTemplate.NotificationTypeId = notificationTemplate.NotificationTypeId;
                newnotificationTemplate.FunctionalPointId = notificationTemplate.FunctionalPointId;
                newnotificationTemplate.Culture = notificationTemplate.Culture;
                newnotificationTemplate.Company = notificationTemplate.Company;
                newnotificationTemplate.ServiceCenter = notificationTemplate.ServiceCenter;
                newnotificationTemplate.Cc = notificationTemplate.Cc;
                newnotificationTemplate.Subject = notificationTemplate.Subject;
                newnotificationTemplate.Body = notificationTemplate.Body;
                newnotificationTemplate.Send = notificationTemplate.Send;
                newnotificationTemplate.CreatedOn = notificationTemplate.CreatedOn;
                newnotificationTemplate.CreatedBy = notificationTemplate.CreatedBy;
                newnotificationTemplate.ModifiedOn = notificationTemplate.ModifiedOn;
                newnotificationTemplate.ModifiedBy = notificationTemplate.ModifiedBy;
                // Insert's returned entity replaces the local reference, and all its fields, the
                // id included, overwrite the caller's object. For example, a caller that passes a
                // template with no id gets that same instance back carrying whatever id the
                // inserted entity holds.
                newnotificationTemplate = objNotificationTemplate.Insert(newnotificationTemplate, tenantCode);
                notificationTemplate.NotificationTemplateId = newnotificationTemplate.NotificationTemplateId;
                notificationTemplate.NotificationTemplateScope = newnotificationTemplate.NotificationTemplateScope;
                notificationTemplate.NotificationTypeId = newnotificationTemplate.NotificationTypeId;
                notificationTemplate.FunctionalPointId = newnotificationTemplate.FunctionalPointId;
                notificationTemplate.Culture = newnotificationTemplate.Culture;
                notificationTemplate.Company = newnotificationTemplate.Company;
                notificationTemplate.ServiceCenter = newnotificationTemplate.ServiceCenter;
                notificationTemplate.Cc = newnotificationTemplate.Cc;
                notificationTemplate.Subject = newnotificationTemplate.Subject;
                notificationTemplate.Body = newnotificationTemplate.Body;
                notificationTemplate.Send = newnotificationTemplate.Send;
                notificationTemplate.CreatedOn = newnotificationTemplate.CreatedOn;
                notificationTemplate.CreatedBy = newnotificationTemplate.CreatedBy;
                notificationTemplate.ModifiedOn = newnotificationTemplate.ModifiedOn;
                notificationTemplate.ModifiedBy = newnotificationTemplate.ModifiedBy;
                // Returns the caller's own instance, now changed in place, not a new object; any
                // other references to it see the stored values too.
                return notificationTemplate;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// update Notification template
        /// </summary>
        /// <param name="notificationTemplate">notification template</param>
        /// <param name="notificationTemplateId">notificationTemplateId</param>
        /// <returns>notification template object with autoincreatemnt id property</returns>
        public NotificationTemplate Edit(NotificationTemplate notificationTemplate, int notificationTemplateId, string tenantCode)
        {
            try
            {
                // Unlike Add, this entity keeps the model's own NotificationTemplateId, while the
                // separate notificationTemplateId argument goes to Update as its key; the two
                // values are not compared here.
                MstNotificationTemplate updatenotificationTemplate = new MstNotificationTemplate();
                updatenotificationTemplate.NotificationTemplateId = notificationTemplate.NotificationTemplateId;
                updatenotificationTemplate.NotificationTemplateScope = notificationTemplate.NotificationTemplateScope;
                updatenotificationTemplate.NotificationTypeId = notificationTemplate.NotificationTypeId;
                updatenotificationTemplate.FunctionalPointId = notificationTemplate.FunctionalPointId;
                updatenotificationTemplate.Culture = notificationTemplate.Culture;
                updatenotificationTemplate.Company = notificationTemplate.Company;
                updatenotificationTemplate.ServiceCenter = notificationTemplate.ServiceCenter;
                updatenotificationTemplate.Cc = notificationTemplate.Cc;
                updatenotificationTemplate.Subject = notificationTemplate.Subject;
                updatenotificationTemplate.Body = notificationTemplate.Body;
                updatenotificationTemplate.Send = notificationTemplate.Send;
                updatenotificationTemplate.CreatedOn = notificationTemplate.CreatedOn;
                updatenotificationTemplate.CreatedBy = notificationTemplate.CreatedBy;
                updatenotificationTemplate.ModifiedOn = notificationTemplate.ModifiedOn;
                updatenotificationTemplate.ModifiedBy = notificationTemplate.ModifiedBy;
                // As in Add, the entity that Update returns overwrites every field of the caller's
                // object, so the caller sees the values as stored rather than as sent.
                updatenotificationTemplate = objNotificationTemplate.Update(updatenotificationTemplate, notificationTemplateId, tenantCode);
                notificationTemplate.NotificationTemplateId = updatenotificationTemplate.NotificationTemplateId;
                notificationTemplate.NotificationTemplateScope = updatenotificationTemplate.NotificationTemplateScope;
                notificationTemplate.NotificationTypeId = updatenotificationTemplate.NotificationTypeId;
                notificationTemplate.FunctionalPointId = updatenotificationTemplate.FunctionalPointId;
                notificationTemplate.Culture = updatenotificationTemplate.Culture;
                notificationTemplate.Company = updatenotificationTemplate.Company;
                notificationTemplate.ServiceCenter = updatenotificationTemplate.ServiceCenter;
                notificationTemplate.Cc = updatenotificationTemplate.Cc;
                notificationTemplate.Subject = updatenotificationTemplate.Subject;
                notificationTemplate.Body = updatenotificationTemplate.Body;
                notificationTemplate.Send = updatenotificationTemplate.Send;
                notificationTemplate.CreatedOn = updatenotificationTemplate.CreatedOn;
                notificationTemplate.CreatedBy = updatenotificationTemplate.CreatedBy;
                notificationTemplate.ModifiedOn = updatenotificationTemplate.ModifiedOn;
                notificationTemplate.ModifiedBy = updatenotificationTemplate.ModifiedBy;
                // The same instance the caller passed is returned, now holding the updated values.
                return notificationTemplate;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete Notification Template
        /// </summary>
        /// <param name="notificationTemplateId">notificationTemplateId</param>
        public void Delete(int notificationTemplateId, string tenantCode)
        {
            try
            {
                // Passes the id and tenant straight to the repository. Nothing is returned, so
                // this method does not tell the caller whether a row existed.
                this.objNotificationTemplate.Delete(notificationTemplateId, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
