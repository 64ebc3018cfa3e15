// Method tracing for the managers and controllers, written through NLog (logger "eForms"; the Web API's
// nlog.config sends it to the table dbo.NLog). What is written is decided by the tenant's application
// settings (MstApplicationConfiguration):
//   EnableNLog           "true"/"false": method start and end entries are written ...
//   NLogTraceUsers       ... for these users: comma-separated user names, or "*" for every user
//   EnableExceptionNLog  "true"/"false": method exception entries are written
// A missing key, or any failure to read the settings, means false. The settings are cached per tenant.
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace eForms.Logging
{
    /// <summary>
    /// Writes one log entry per traced method start, end or exception.
    /// </summary>
    public class NLogger
    {
        private const string LoggerName = "eForms";
        private const string KeyEnableNLog = "EnableNLog";
        private const string KeyEnableExceptionNLog = "EnableExceptionNLog";
        private const string KeyTraceUsers = "NLogTraceUsers";

        private static readonly TimeSpan SettingsCacheTime = TimeSpan.FromMinutes(5);
        private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        private static readonly Logger logger = LogManager.GetLogger(LoggerName);
        private static IDistributedCache _distributedCache = new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions()));

        /// <summary>
        /// Keeps the application's cache for the settings that the static checks read.
        /// </summary>
        public NLogger(IDistributedCache distributedCache)
        {
            if (distributedCache != null)
            {
                _distributedCache = distributedCache;
            }
        }

        /// <summary>
        /// True when the tenant has EnableNLog set to true.
        /// </summary>
        public static bool CheckEnableNLog(string tenantCode, string source)
        {
            return IsTrue(GetSettings(tenantCode), KeyEnableNLog);
        }

        /// <summary>
        /// True when the tenant has EnableExceptionNLog set to true.
        /// </summary>
        public static bool CheckExceptionNLog(string tenantCode, string source)
        {
            return IsTrue(GetSettings(tenantCode), KeyEnableExceptionNLog);
        }

        /// <summary>
        /// True when the user is listed in the tenant's NLogTraceUsers, or that setting is "*".
        /// </summary>
        public static bool CheckUserTraceNLog(string tenantCode, string user, string callFrom)
        {
            Dictionary<string, string> settings = GetSettings(tenantCode);
            if (settings == null || !settings.TryGetValue(KeyTraceUsers, out string traceUsers) || string.IsNullOrWhiteSpace(traceUsers))
            {
                return false;
            }
            return traceUsers.Split(',').Select(u => u.Trim()).Any(u => u == "*" || string.Equals(u, user ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The method's parameter names paired with the serialized values, in order, as JSON.
        /// </summary>
        public static string GetMethodParameters(MethodBase method, params object[] parameters)
        {
            try
            {
                ParameterInfo[] parameterInfos = method != null ? method.GetParameters() : new ParameterInfo[0];
                Dictionary<string, JToken> values = new Dictionary<string, JToken>();
                for (int i = 0; parameters != null && i < parameters.Length; i++)
                {
                    string name = i < parameterInfos.Length ? parameterInfos[i].Name : "parameter" + (i + 1);
                    values[name] = Serialize(parameters[i]);
                }
                return JsonConvert.SerializeObject(values);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The exception and the details of the user it happened to, as JSON.
        /// </summary>
        public static string GetSerializedData(Exception exception, string userName = "", string company = "", string serviceCenter = "", string timeZone = "")
        {
            try
            {
                return JsonConvert.SerializeObject(new
                {
                    Exception = exception,
                    UserName = userName,
                    Company = company,
                    ServiceCenter = serviceCenter,
                    TimeZone = timeZone
                }, SerializerSettings);
            }
            catch (Exception)
            {
                return JsonConvert.SerializeObject(new
                {
                    Exception = exception != null ? exception.ToString() : string.Empty,
                    UserName = userName,
                    Company = company,
                    ServiceCenter = serviceCenter,
                    TimeZone = timeZone
                });
            }
        }

        /// <summary>
        /// Writes one log entry, with each argument in an event property. Some callers name the last
        /// three arguments messages, innerEx and data instead.
        /// </summary>
        public static void AddLogDetails(int moduleId, string tenantCode, string userId, string callsite, string message, string source, string methodInput = "", string output = "", string exceptionMessage = "", string exceptionStackTrace = "", string exceptionObj = "", string messages = null, string innerEx = null, string data = null)
        {
            try
            {
                exceptionMessage = messages ?? exceptionMessage;
                exceptionStackTrace = innerEx ?? exceptionStackTrace;
                exceptionObj = data ?? exceptionObj;
                LogEventInfo logEvent = new LogEventInfo(message == LoggingConstants.MSG_METHOD_EXCEPTION ? LogLevel.Error : LogLevel.Info, LoggerName, message);
                logEvent.Properties["ModuleId"] = moduleId;
                logEvent.Properties["TenantCode"] = tenantCode ?? string.Empty;
                logEvent.Properties["UserId"] = userId ?? string.Empty;
                logEvent.Properties["Callsite"] = callsite ?? string.Empty;
                logEvent.Properties["Message"] = message ?? string.Empty;
                logEvent.Properties["Source"] = source ?? string.Empty;
                logEvent.Properties["MethodInputInformation"] = methodInput ?? string.Empty;
                logEvent.Properties["Output"] = output ?? string.Empty;
                logEvent.Properties["ExceptionMessage"] = exceptionMessage ?? string.Empty;
                logEvent.Properties["ExceptionDetails"] = exceptionStackTrace ?? string.Empty;
                logEvent.Properties["SerializedData"] = exceptionObj ?? string.Empty;
                logger.Log(logEvent);
            }
            catch (Exception)
            {
                // Logging never breaks the call that is logged.
            }
        }

        private static JToken Serialize(object value)
        {
            try
            {
                return value == null ? JValue.CreateNull() : JToken.FromObject(value, JsonSerializer.Create(SerializerSettings));
            }
            catch (Exception)
            {
                return new JValue(Convert.ToString(value));
            }
        }

        private static bool IsTrue(Dictionary<string, string> settings, string key)
        {
            return settings != null && settings.TryGetValue(key, out string value) && string.Equals((value ?? string.Empty).Trim(), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The tenant's logging settings (only the keys that are set), from the cache or the tenant's
        /// database; null when they can't be read.
        /// </summary>
        private static Dictionary<string, string> GetSettings(string tenantCode)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(tenantCode))
                {
                    return null;
                }
                string cacheKey = "NLogSettings_" + tenantCode;
                IDistributedCache cache = _distributedCache;
                string cached = cache.GetString(cacheKey);
                if (cached != null)
                {
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(cached);
                }

                LocalRepository localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                List<MstApplicationConfiguration> appConfigs = localRepository.GetAllAppConfigDetails(tenantCode);
                Dictionary<string, string> settings = new Dictionary<string, string>();
                foreach (string key in new[] { KeyEnableNLog, KeyEnableExceptionNLog, KeyTraceUsers })
                {
                    MstApplicationConfiguration appConfig = appConfigs.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
                    if (appConfig != null && appConfig.Value != null)
                    {
                        settings[key] = appConfig.Value;
                    }
                }
                cache.SetString(cacheKey, JsonConvert.SerializeObject(settings), new DistributedCacheEntryOptions { AbsoluteExpirationRelativeToNow = SettingsCacheTime });
                return settings;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
