/*
 * Action filter that gates controller actions by the role permission held for one menu code and
 * one action name. Before an action runs, and again before its result runs, it redirects to
 * Login's Index when the session has no "eFormsUser". It redirects to Error's Access when the
 * user's first authorization row for the menu denies the action or no such row exists. Permissions
 * come from UserCacheManager.GetUserAccessDetails, so they are read from the distributed cache
 * when it holds them.
 */
using eForms.Model.Master;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Linq;

namespace eForms.Web.Common
{
    public class UserRoleAuthorization : ActionFilterAttribute
    {
        #region Variables
        UserCacheManager _userCacheManager;
        private static IHttpContextAccessor _httpContextAccessor;
        private IDistributedCache _distributedCache;
        private static ISession _sessionContext => _httpContextAccessor.HttpContext.Session;
        private string _menuCode { get; set; }
        private string _action { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Both services are required and throw ArgumentNullException when null; menuCode and
        /// action are kept as given and matched on each request.
        /// </summary>
        public UserRoleAuthorization(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache, string menuCode, string action)
        {
            _httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
            _distributedCache = distributedCache ?? throw new ArgumentNullException(nameof(distributedCache));
            _userCacheManager = new UserCacheManager(_httpContextAccessor, _distributedCache);
            _menuCode = menuCode;
            _action = action;
        }
        #endregion

        #region Public Methods
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var result = GetAccessResult(context.Controller);
            if (result != null)
            {
                context.Result = result;
            }
        }

        /// <summary>
        /// Checked again here so that a result already produced by the action is replaced as well;
        /// a null check result leaves the pipeline unchanged.
        /// </summary>
        public override void OnResultExecuting(ResultExecutingContext context)
        {
            var result = GetAccessResult(context.Controller);
            if (result != null)
            {
                context.Result = result;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns a redirect, or null to let the request continue. A signed-in user with a null or
        /// empty menu code passes without any permission lookup.
        /// </summary>
        private IActionResult GetAccessResult(object controller)
        {
            IActionResult result = null;
            var user = _sessionContext.GetString("eFormsUser");
            if (user != null)
            {
                try
                {
                    // check if current controller is allowed to view or not
                    if (!string.IsNullOrEmpty(_menuCode))
                    {
                        // Only the first row is used when the role has several for the same menu.
                        var userRoleAccessDetails = _userCacheManager.GetUserAccessDetails(_menuCode).FirstOrDefault();
                        var redirectToAccessDenied = false;
                        if (userRoleAccessDetails != null)
                        {
                            // Matching ignores case and surrounding spaces, e.g. " Edit " checks
                            // the Edit permission. A name outside the five cases leaves the flag
                            // false, so access is allowed.
                            switch (_action.ToLower().Trim())
                            {
                                case "view":
                                    redirectToAccessDenied = !userRoleAccessDetails.View;
                                    break;
                                case "new":
                                    redirectToAccessDenied = !userRoleAccessDetails.New;
                                    break;
                                case "edit":
                                    redirectToAccessDenied = !userRoleAccessDetails.Edit;
                                    break;
                                case "delete":
                                    redirectToAccessDenied = !userRoleAccessDetails.Delete;
                                    break;
                                case "authorize":
                                    redirectToAccessDenied = !userRoleAccessDetails.Authorize;
                                    break;
                            }
                        }
                        else
                        {
                            redirectToAccessDenied = true;
                        }
                        if (redirectToAccessDenied)
                        {
                            result = new RedirectToActionResult("Access", "Error", new { area = "" });
                        }
                        string urlCustomerCode = ((Microsoft.AspNetCore.Mvc.Controller)controller).TempData["urlCustomerCode"] != null ? ((Microsoft.AspNetCore.Mvc.Controller)controller).TempData["urlCustomerCode"].ToString() : string.Empty;
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                // With no session user, the filter redirects to login before any permission
                // lookup.
                result = new RedirectToActionResult("Index", "Login", new { area = "" });
                return result;
            }
            return result;
        }
        #endregion
    }
}
