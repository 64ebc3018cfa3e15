/*
 * Builds the pre-fill data for one form template: it reads the template's control rows from the
 * local database, then walks them in order and, for each row, fetches a value or an option list
 * from the ERP, local transaction, service, rental or integrator source that the row's
 * AnswerTypeId, DataSourceName or FieldName selects. Branches take their inputs from dynamicInfo,
 * most of them run stored procedures through DBHelper instances built from the same tenant data,
 * and each adds key/value items to a dictionary keyed by FieldName, DataSourceName or the fixed
 * key UnitConfiguration. A few lists and a flag live across the whole loop, so unit configuration
 * rows, rental contract fields and meter readings collect into shared entries rather than one
 * entry per row. Missing dynamicInfo keys or absent result columns can throw, and anything not
 * caught by a branch-level catch is logged and rethrown, so the caller gets either the whole
 * dictionary or an exception.
 */
using eForms.BDE;
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Equipment;
using eForms.Model.FormEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using static eForms.Data.Common.DBHelper;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Builds the pre-fill values for each control of a template. The result is keyed by data
        /// source or field name, and each entry holds key/value pairs or nested lists. The caller
        /// must supply tenantCode and templateId in dynamicInfo.
        /// </summary>
        public Dictionary<string, List<DynamicDataForForm>> GetDynamicTemplateData(Dictionary<string, string> dynamicInfo, string tenantCode, bool isOffline = false)
        {
            // The repository is built from the context of the tenantCode parameter and is used
            // only by branches that read application settings by key (IntegratorUrl and
            // IsPurposeFromERP), each of which passes tenantCode again. It is created before the
            // try block, so an exception thrown here goes straight to the caller without the
            // exception log entry that the catch below writes.
            LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
            // Result returned to the caller. Keys are copied verbatim from the control row, either
            // its DataSourceName or its FieldName, plus the fixed key UnitConfiguration. The
            // branch tests lowercase those names, but this dictionary uses the default
            // case-sensitive string comparer, so two rows whose names differ only in case, such as
            // HourMeter and hourmeter, both match the same branch and still end up under two
            // separate keys.
            Dictionary<string, List<DynamicDataForForm>> DynamicTemplatedata = new Dictionary<string, List<DynamicDataForForm>>();
            try
            {
                // The logging switches use the tenantCode inside dynamicInfo, not the parameter,
                // so the key must be present.
                bool checkNLOG = NLogger.CheckEnableNLog(dynamicInfo["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dynamicInfo["tenantCode"].ToString(), dynamicInfo.ContainsKey("currentUser") ? dynamicInfo["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                // Computed once so that the start entry and the end entry are written together or
                // not at all. The exception path further down does not use this flag and checks
                // its own switch instead, so a failure can be logged even when no start entry was
                // written.
                if (checkNLOG)
                {
                    // methodInput is an instance member rather than a local, and it is written
                    // only here and in the catch block. The dump is built from dynamicInfo alone,
                    // so tenantCode and isOffline do not appear in the logged parameters even
                    // though they also shape the result.
                    methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[]
                    {
            dynamicInfo
                });
                    // A missing or null moduleId is logged as 0 instead of failing, and the same
                    // fallback expression is repeated in the end and exception log calls so that
                    // all three entries carry the same module number. A moduleId that is present
                    // but not numeric makes Convert.ToInt16 throw FormatException here.
                    NLogger.AddLogDetails((!dynamicInfo.ContainsKey("moduleId") || dynamicInfo["moduleId"] == null) ? (Int16)0 : Convert.ToInt16(dynamicInfo["moduleId"]), dynamicInfo["tenantCode"].ToString(), dynamicInfo.ContainsKey("currentUser") ? dynamicInfo["currentUser"].ToString() : string.Empty, (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // tenantHelper is an instance member and is replaced on every call. The tenant
                // data it returns is the only connection input for every DBHelper built in this
                // method, so all queries go to databases of the tenant named by the tenantCode
                // parameter, not by dynamicInfo["tenantCode"].
                tenantHelper = new eForms.Data.Common.TenantHelper();
                var tenantData = tenantHelper.GetTenantData(tenantCode);

                // One helper per database. Each branch below picks the one that holds its data.
                DBHelper dbHelper = new DBHelper(tenantData, DatabaseType.Local);
                // The ERP helper carries most lookups: unit configuration, meter readings and
                // meter setup, equipment and work order details, customers, service centers,
                // equipment offices, rental lines, rental sub types, locations and addresses. Its
                // parameters are created through this same helper.
                DBHelper dbHelperERP = new DBHelper(tenantData, DatabaseType.ERP);
                // The LocalTransaction helper serves only the Inspection employee list; the
                // purpose branch builds its own helper of the same database type for the mapping
                // query.
                DBHelper dbHelperLocal = new DBHelper(tenantData, DatabaseType.LocalTransaction);
                // Used only for the Service technician list in the userinformation branch.
                DBHelper dbHelperEServices = new DBHelper(tenantData, DatabaseType.EServices);
                // Used only for the ELogistics employee list in the userinformation branch.
                DBHelper dbHelperRentalE2E = new DBHelper(tenantData, DatabaseType.RentalE2ETransaction);

                // templateId is the only parameter of the control-list query, so dynamicInfo must
                // contain that key; a missing key throws KeyNotFoundException inside the try,
                // which is logged and rethrown.
                List<DbParameter> parameters = new()
                {
                    dbHelper.GetParameter(DBParameterLocal.TemplateId, dynamicInfo["templateId"].ToString()),
                };

                // Returns one row per configured control in the template.
                DataSet ds = dbHelper.GetDataSet(DBPropertyLocal.GetDynamicControlList, parameters, CommandType.StoredProcedure);
                // These result holders are declared once for the whole loop and overwritten by
                // whichever branch uses them, so a result loaded for one control row can still be
                // held when a later row reads the same variable.
                DataSet ds_Geo_EquipmentTracking = null;
                // Shared by the workorder and customerinfo branches; the customerinfo null check
                // below relies on whatever value this variable holds at that point.
                DataSet ds_CustomerDetail = null;
                // Written only by the hourmeter branch, once per hourmeter row that passes its key
                // check.
                DataSet ds_meter = null;
                // Compared against the lowercased DataSourceName in the unitinformation and
                // customerinfo tests; those branches only run for a non-empty name, so the
                // inequality holds on every pass.
                string sourceName = "";

                // A template with no controls returns an empty dictionary.
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    // A local, so it starts false on every call and a second call on the same
                    // instance queries the meters again.
                    bool MeterCheck = false;
                    // One variable reused for every item built in the loop. Items already added to
                    // a list keep their own reference, so reassigning the variable never changes
                    // stored entries, but setting fields on it does change the item most recently
                    // added.
                    DynamicDataForForm DynamicData = null;
                    // Shared by every rentalcontract row of the template and stored by reference
                    // under that data source, so fields added by later rentalcontract rows appear
                    // in the stored entry without it being stored again.
                    List<DynamicDataForForm> ConfigDetails = new List<DynamicDataForForm>();

                    // Filled only by the first meterreading row that passes all of its guards, and
                    // stored by reference under that row's DataSourceName.
                    List<DynamicDataForForm> meterConfigDetails = new List<DynamicDataForForm>();
                    // The index is also advanced inside the meterreading branch, so the number of
                    // rows visited can be smaller than the row count of the control list.
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        // AnswerTypeId 18 builds a column list from the comma-separated FieldName.
                        // For example, "UnitNo,SerialNo" becomes "t_clot [UnitNo],t_cser
                        // [SerialNo]", which is sent to the ERP procedure.
                        if (ds.Tables[0].Rows[i]["AnswerTypeId"].ToString() == "18")
                        {
                            string queryParam = string.Empty;
                            List<string> queryArr = new List<string>();
                            string query_condition = string.Empty;
                            // queryParam holds the raw FieldName, for example "UnitNo,SerialNo";
                            // the loop below matches a lowercased, trimmed copy of each part,
                            // while queryArr keeps the original spelling for the reader lookups
                            // later.
                            queryParam = ds.Tables[0].Rows[i]["FieldName"].ToString();
                            if (!string.IsNullOrEmpty(queryParam))
                            {
                                // Split keeps surrounding spaces and empty parts, so "UnitNo,
                                // SerialNo" yields "UnitNo" and " SerialNo"; the comparisons below
                                // trim each part, and the reader loop trims it again before using
                                // it as a column name.
                                queryArr = queryParam.Split(",").ToList();
                                // Each pass appends at most one column, because the names tested
                                // below are all different and a trimmed part can equal only one of
                                // them.
                                for (int queryIndex = 0; queryIndex < queryArr.Count(); queryIndex++)
                                {
                                    // Each name is trimmed and lowercased for matching, so "
                                    // UnitNo" and "unitno" select the same column. Names outside
                                    // this set add no column.
                                    if (queryArr[queryIndex].ToLower().Trim() == "unitno")
                                    {
                                        // Repeating a name repeats its column, for example
                                        // "UnitNo,UnitNo" produces "t_clot [UnitNo],t_clot
                                        // [UnitNo]".
                                        query_condition += "t_clot [UnitNo]";
                                    }
                                    if (queryArr[queryIndex].ToLower().Trim() == "serialno")
                                    {
                                        query_condition += "t_cser [SerialNo]";
                                    }
                                    if (queryArr[queryIndex].ToLower().Trim() == "description")
                                    {
                                        query_condition += "t_desc [Description]";
                                    }
                                    if (queryArr[queryIndex].ToLower().Trim() == "physicalstatus")
                                    {
                                        // The bracketed alias makes the column come back under a
                                        // name the reader below can look up.
                                        string physicalstatus = " CASE(t_phst_c) WHEN '10' THEN 'onorder' WHEN '20' THEN 'stock' WHEN '30' THEN 'rent' WHEN '40' THEN 'sold' WHEN '50' THEN 'demo' WHEN '60' THEN 'loan' WHEN '70' THEN 'tranfer' WHEN '80' THEN 'expired' WHEN '90' THEN 'returned' WHEN '100' THEN 'disposed' WHEN '110' THEN 'conv' WHEN '120' THEN 'customer stock' END [PHYSICALSTATUS] ";

                                        // The CASE fragments begin and end with a space, so they
                                        // sit between the commas with spaces around them; the text
                                        // is only ever passed as a parameter value, never
                                        // concatenated into SQL in this method.
                                        query_condition += physicalstatus;
                                    }
                                    if (queryArr[queryIndex].ToLower().Trim() == "status")
                                    {
                                        string status = " CASE(t_stat) WHEN '10' THEN 'onorder' WHEN '15' THEN 'customerstock' WHEN '20' THEN 'rent' WHEN '30' THEN 'sold' WHEN '40' THEN 'onorder' WHEN '50' THEN 'loan' WHEN '60' THEN 'transfer' WHEN '70' THEN 'demo' WHEN '80' THEN 'linked' WHEN '90' THEN 'fixedasset' WHEN '100' THEN 'consignment' WHEN '105' THEN 'converted' WHEN '110' THEN 'disposed' WHEN '115' THEN 'expired' WHEN '120' THEN 'returned' WHEN '125' THEN 'pur.return ' WHEN '126' THEN 'in.return ' WHEN '127' THEN 'cons.onorder' END [STATUS] ";

                                        // Appended the same way as the physical status expression,
                                        // ending in the bracketed alias STATUS under which the
                                        // result column is returned.
                                        query_condition += status;
                                    }
                                    if (queryArr[queryIndex].ToLower().Trim() == "rfidnumber")
                                    {
                                        // RFIDNUMBER is aliased in upper case, like the two CASE
                                        // columns above.
                                        query_condition += "t_tagn_c [RFIDNUMBER]";
                                    }
                                    // A comma is added only while more names follow and something
                                    // has already been collected, so a leading unknown name adds
                                    // no separator.
                                    if (queryIndex < queryArr.Count() - 1)
                                    {
                                        // For "UnitNo,SerialNo,Description" the text grows to
                                        // "t_clot [UnitNo]," after the first part, then "t_clot
                                        // [UnitNo],t_cser [SerialNo]," after the second, and the
                                        // last part adds no trailing comma, giving three
                                        // comma-separated columns.
                                        if (query_condition.Length != 0)
                                        {
                                            query_condition += ",";
                                        }
                                    }
                                }
                                // When no name matched, the ERP call is skipped and this row
                                // creates no UnitConfiguration entry, so the key can be missing
                                // from the result even though the template has an AnswerTypeId 18
                                // control.
                                if (!string.IsNullOrEmpty(query_condition))
                                {
                                    // Collects one outer item per returned unit row for this
                                    // control; it is merged into the UnitConfiguration entry
                                    // below.
                                    List<DynamicDataForForm> spTblColl = new List<DynamicDataForForm>();
                                    // Without a company key the row adds nothing and the column
                                    // list built above is dropped.
                                    if (dynamicInfo.ContainsKey("company"))
                                    {
                                        // Company and unitNo come from dynamicInfo and the column
                                        // list from this control row; the procedure receives the
                                        // whole fragment as one text value, not separate column
                                        // names.
                                        List<DbParameter> spparameters = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company, dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.UnitNo, dynamicInfo["unitNo"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AutoPopulateFields, query_condition),
                                        };
                                        // The column list travels as a parameter. The procedure
                                        // needs both unitNo and company keys, and a missing unitNo
                                        // throws.
                                        using (DbDataReader datareader = dbHelperERP.GetDataReader(DBProperty.GetUnitConfiguration, spparameters, CommandType.StoredProcedure))
                                        {
                                            // A null reader or an empty result leaves spTblColl
                                            // empty, but it is still stored below, so
                                            // UnitConfiguration can exist with no items.
                                            if (datareader != null && datareader.HasRows)
                                            {
                                                while (datareader.Read())
                                                {
                                                    // One inner list per result row, holding one
                                                    // key/value pair per configured name in FieldName
                                                    // order.
                                                    List<DynamicDataForForm> lst_spTbl = new List<DynamicDataForForm>();
                                                    for (int queryIndex = 0; queryIndex < queryArr.Count(); queryIndex++)
                                                    {
                                                        // The key keeps the trimmed original spelling, such
                                                        // as "SerialNo" rather than "serialno", and the same
                                                        // spelling is used to read the column, so a name
                                                        // that added no column to the query is still looked
                                                        // up in each row.
                                                        DynamicDataForForm SPTable = new()
                                                        {
                                                            key = queryArr[queryIndex].Trim(),
                                                            value = Convert.ToString(datareader[queryArr[queryIndex].Trim()])
                                                        };
                                                        lst_spTbl.Add(SPTable);
                                                    }
                                                    // Each result row becomes one entry keyed by its
                                                    // UnitNo, so the result must include the UnitNo
                                                    // column.
                                                    DynamicData = new DynamicDataForForm
                                                    {
                                                        key = Convert.ToString(datareader["UnitNo"]),
                                                        value = lst_spTbl
                                                    };
                                                    // The outer item for this unit is appended to this
                                                    // control's collection; its key is the UnitNo column
                                                    // and its value is the inner list of requested
                                                    // fields.
                                                    spTblColl.Add(DynamicData);
                                                }
                                            }
                                        }
                                        // Several AnswerTypeId 18 rows merge into one
                                        // "UnitConfiguration" entry. Remove and Add put back the
                                        // same list with the new rows appended.
                                        if (DynamicTemplatedata.ContainsKey("UnitConfiguration"))
                                        {
                                            List<DynamicDataForForm> tempInfoList = new List<DynamicDataForForm>();

                                            DynamicTemplatedata.TryGetValue("UnitConfiguration", out tempInfoList);
                                            tempInfoList.AddRange(spTblColl);

                                            DynamicTemplatedata.Remove("UnitConfiguration");
                                            DynamicTemplatedata.Add("UnitConfiguration", tempInfoList);
                                        }
                                        else
                                        {
                                            // The first AnswerTypeId 18 row stores its own
                                            // collection as the entry, so later such rows extend
                                            // this very list.
                                            DynamicTemplatedata.Add("UnitConfiguration", spTblColl);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A new object per config row. The single-value branches below fill
                            // it, and the list branches replace it per reader row.
                            DynamicData = new DynamicDataForForm();
                            // A fresh list per non-18 row; per-row branches store it as their
                            // entry, while the rentalcontract and meterreading branches ignore it
                            // and use their shared lists.
                            List<DynamicDataForForm> lst_configDetail = new List<DynamicDataForForm>();

                            // The data source tests lowercase the name without trimming it, except
                            // purpose, which also trims, so "hourmeter " with a trailing space
                            // matches none of them and falls through to the FieldName test for
                            // rentaloffice and then the meterreading test.
                            if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "hourmeter")
                            {
                                // All three keys must be present or the row adds nothing; moduleId
                                // is not among them but is read below as soon as one of the two
                                // meter types is hour.
                                if (dynamicInfo.ContainsKey("company") && dynamicInfo.ContainsKey("serviceOrder") && dynamicInfo.ContainsKey("serviceSegment"))
                                {
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company, dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ServiceOrder, dynamicInfo["serviceOrder"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ServiceSegment, dynamicInfo["serviceSegment"].ToString())
                                    };
                                    // Only the first table and first row are used. The result goes
                                    // into the loop-level ds_meter, so a second hourmeter row runs
                                    // the query again and replaces it.
                                    ds_meter = dbHelperERP.GetDataSet(DBProperty.GetMeterReadingDetails, parametersErp, CommandType.StoredProcedure);
                                    // With no rows nothing is stored for this data source, so the
                                    // form gets no hourmeter entry.
                                    if (ds_meter.Tables[0] != null && ds_meter.Tables[0].Rows.Count > 0)
                                    {
                                        // Meter type 1 takes priority. Type 2 is used only when
                                        // type 1 is not "hour", and other meters are ignored. The
                                        // reading is formatted to two decimals, e.g. 1234.5
                                        // becomes "1234.50".
                                        if (ds_meter.Tables[0].Rows[0]["MeterType1"].ToString().ToLower() == "hour")
                                        {
                                            // Both module branches store the same value.
                                            // Convert.ToInt32 needs the moduleId key to be present
                                            // and numeric.
                                            if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.Service)
                                            {
                                                DynamicData.key = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading1"]).ToString("0.00");
                                                DynamicData.value = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading1"]).ToString("0.00");
                                                // The item is added to this row's list before the
                                                // key check, so a later hourmeter row still builds a
                                                // list that is then thrown away.
                                                lst_configDetail.Add(DynamicData);
                                                // The first hourmeter row wins, and later rows leave
                                                // the stored entry unchanged.
                                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                                {
                                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), lst_configDetail);
                                                }
                                            }
                                            else
                                            {
                                                // Identical to the Service branch: the same
                                                // formatted first reading goes into key and value.
                                                DynamicData.key = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading1"]).ToString("0.00");
                                                DynamicData.value = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading1"]).ToString("0.00");
                                                lst_configDetail.Add(DynamicData);
                                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                                {
                                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), lst_configDetail);

                                                }
                                            }
                                        }
                                        else if (ds_meter.Tables[0].Rows[0]["MeterType2"].ToString().ToLower() == "hour")
                                        {
                                            // MeterType2 is consulted only when MeterType1 is not
                                            // hour; the lowercase comparison lets "Hour" or "HOUR"
                                            // match too, and when neither type is hour the row
                                            // adds nothing.
                                            if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.Service)
                                            {
                                                // Reads Equip_MeterReading2 with the same formatting
                                                // and the same DBNull behaviour as the first meter.
                                                DynamicData.key = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading2"]).ToString("0.00");
                                                DynamicData.value = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading2"]).ToString("0.00");
                                                lst_configDetail.Add(DynamicData);
                                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                                {
                                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), lst_configDetail);
                                                }
                                            }
                                            else
                                            {
                                                // Same value as the Service branch above, so
                                                // moduleId only has to be numeric here; its value
                                                // does not change the result.
                                                DynamicData.key = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading2"]).ToString("0.00");
                                                DynamicData.value = Convert.ToDouble(ds_meter.Tables[0].Rows[0]["Equip_MeterReading2"]).ToString("0.00");
                                                lst_configDetail.Add(DynamicData);
                                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                                {
                                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), lst_configDetail);

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "unitinformation")
                            {
                                // sourceName stays "" throughout this method, so only the company
                                // key decides here.
                                if (dynamicInfo.ContainsKey("company") && sourceName.ToLower() != ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower())
                                {
                                    // AnswerTypeId 26 turns this field into a list of linked
                                    // units. Every returned unit starts with an empty comment and
                                    // IsMissing false.
                                    if (ds.Tables[0].Rows[i]["AnswerTypeId"].ToString() == "26")
                                    {
                                        // Only company was checked before this point, so a missing
                                        // unitNo throws KeyNotFoundException here and ends the
                                        // call through the outer catch.
                                        List<DbParameter> parametersErp = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),

                                        };
                                        // Returns every unit linked to the configuration; each row
                                        // must carry UnitNo, SerialNo and Description columns or
                                        // the reads below throw.
                                        DataSet dsEquipmentDetail = dbHelperERP.GetDataSet(DBProperty.GetUnitConfigurationAllColumns, parametersErp, CommandType.StoredProcedure);
                                        if (dsEquipmentDetail.Tables[0] != null && dsEquipmentDetail.Tables[0].Rows.Count > 0)
                                        {
                                            // The item key is the control's FieldName and its
                                            // value is a list of LinkedIds rather than a string,
                                            // so this item has a different shape from the
                                            // single-value items.
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            List<LinkedIds> lstLinkedId = new List<LinkedIds>();
                                            // Units are added in result order; a DBNull column
                                            // becomes an empty string through ToString.
                                            for (int j = 0; j < dsEquipmentDetail.Tables[0].Rows.Count; j++)
                                            {
                                                LinkedIds objLinkedId = new LinkedIds()
                                                {
                                                    UnitNo = dsEquipmentDetail.Tables[0].Rows[j]["UnitNo"].ToString(),
                                                    SerialNo = dsEquipmentDetail.Tables[0].Rows[j]["SerialNo"].ToString(),
                                                    Description = dsEquipmentDetail.Tables[0].Rows[j]["Description"].ToString(),
                                                    Comment = "",
                                                    IsMissing = false
                                                };
                                                lstLinkedId.Add(objLinkedId);
                                            }
                                            // With rows present the value is never an empty list;
                                            // when the result has no rows the whole row adds
                                            // nothing.
                                            DynamicData.value = lstLinkedId;
                                            lst_configDetail.Add(DynamicData);
                                            // A second AnswerTypeId 26 row appends its item to the
                                            // existing unitinformation entry instead of replacing
                                            // it.
                                            if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                            {
                                                DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), lst_configDetail);
                                            }
                                            else
                                            {
                                                // Appending grows the list stored by the first such
                                                // row, which is that row's own lst_configDetail, so
                                                // every AnswerTypeId 26 field of this data source
                                                // shares one entry.
                                                DynamicTemplatedata[ds.Tables[0].Rows[i]["DataSourceName"].ToString()].Add(DynamicData);
                                            }
                                        }

                                    }
                                    else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "equipmentoffices" && dynamicInfo.ContainsKey("ServiceCenter"))
                                    {
                                        // Company and ServiceCenter were both checked before this
                                        // branch, so building this parameter list cannot fail on a
                                        // missing key.
                                        List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ServCntr,dynamicInfo["ServiceCenter"].ToString()),

                                    };
                                        // Each reader row becomes a code/description pair; a null
                                        // reader or no rows leaves the list empty, and the empty
                                        // list is still stored below.
                                        using (DbDataReader objMasterDataReader = dbHelperERP.GetDataReader(DBProperty.GetEquipmentOffices, parametersErp, CommandType.StoredProcedure))
                                        {
                                            if (objMasterDataReader != null && objMasterDataReader.HasRows)
                                            {
                                                while (objMasterDataReader.Read())
                                                {
                                                    // The item created at the start of the row is
                                                    // replaced here and never stored.
                                                    DynamicData = new DynamicDataForForm();
                                                    DynamicData.key = Convert.ToString(objMasterDataReader["EquipmentOfficeCode"]);
                                                    DynamicData.value = Convert.ToString(objMasterDataReader["EquipmentOfficeDesc"]);
                                                    lst_configDetail.Add(DynamicData);
                                                }
                                            }
                                        }

                                        // Keyed by FieldName, and the first row for a given key
                                        // wins. Nothing is stored when ServiceCenter is absent,
                                        // because this branch is then skipped.
                                        if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                        {
                                            DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                        }
                                    }
                                    else
                                    {
                                        // Also reached by an equipmentoffices row when
                                        // ServiceCenter is absent; the FieldName itself is then
                                        // looked up as a column of the equipment-details result
                                        // below, and the lookup throws if no column has that name.
                                        List<DbParameter> parametersErp = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        };
                                        // The single-value unitinformation fields each re-query
                                        // equipment details. Only the first row of the result is
                                        // read.
                                        ds_Geo_EquipmentTracking = dbHelperERP.GetDataSet(DBProperty.GetEquipmentDetails, parametersErp, CommandType.StoredProcedure);
                                        // With no equipment row this field adds nothing.
                                        if (ds_Geo_EquipmentTracking.Tables[0] != null && ds_Geo_EquipmentTracking.Tables[0].Rows.Count > 0)
                                        {
                                            // The configured FieldName must name a column of the
                                            // equipment-details result. Otherwise the lookup
                                            // throws, which reaches the outer catch and is
                                            // rethrown.
                                            DynamicData.key = ds_Geo_EquipmentTracking.Tables[0].Rows[0][ds.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                                            // Key and value hold the same text, read from the
                                            // first row only.
                                            DynamicData.value = ds_Geo_EquipmentTracking.Tables[0].Rows[0][ds.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                                            lst_configDetail.Add(DynamicData);
                                            // Keyed by FieldName, so two unitinformation fields
                                            // with different names each get their own entry, and
                                            // each one runs its own equipment-details query with
                                            // the same parameters.
                                            if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                            {
                                                DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "userinformation")
                            {
                                // The employee list comes from a different database per module,
                                // using three independent checks. Other modules store an empty
                                // list under the field name.
                                if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "employee" && dynamicInfo.ContainsKey("company"))
                                {
                                    // Reassigned inside each module branch rather than added to,
                                    // since each module's procedure takes only the company.
                                    List<DbParameter> employeeParameters = new List<DbParameter>();
                                    // moduleId must be present and numeric; it is converted
                                    // separately in each of the three checks, which are
                                    // independent ifs rather than else-ifs, so every check is
                                    // evaluated in turn.
                                    if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.Inspection)
                                    {
                                        employeeParameters = new()
                                        {
                                            dbHelperLocal.GetParameter(DBParameterLocal.Company,dynamicInfo["company"].ToString()),
                                        };
                                        // The parameter is created by the LocalTransaction helper
                                        // under the Local parameter name; each reader row must
                                        // expose EmployeeId and EmployeeName.
                                        using (DbDataReader employeeInformationDataReader = dbHelperLocal.GetDataReader(DBPropertyLocal.GetEmployeeListInsp, employeeParameters, CommandType.StoredProcedure))
                                        {
                                            if (employeeInformationDataReader != null && employeeInformationDataReader.HasRows)
                                            {
                                                while (employeeInformationDataReader.Read())
                                                {
                                                    // One item per employee, keyed by id with the name
                                                    // as value; the item created at the start of the row
                                                    // is replaced.
                                                    DynamicData = new DynamicDataForForm();
                                                    DynamicData.key = Convert.ToString(employeeInformationDataReader["EmployeeId"]);
                                                    DynamicData.value = Convert.ToString(employeeInformationDataReader["EmployeeName"]);
                                                    lst_configDetail.Add(DynamicData);
                                                }
                                            }
                                        }
                                    }
                                    // Same column names as the Inspection list, but read from the
                                    // EServices database through its own helper.
                                    if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.Service)
                                    {
                                        employeeParameters = new()
                                        {
                                            dbHelperEServices.GetParameter(DBParameterLocal.Company,dynamicInfo["company"].ToString()),
                                        };
                                        // A null reader or an empty result adds no employees, and
                                        // the list is then stored empty.
                                        using (DbDataReader objTechDataReader = dbHelperEServices.GetDataReader(DBPropertyLocal.GetEmployeeListServiceTech, employeeParameters, CommandType.StoredProcedure))
                                        {
                                            if (objTechDataReader != null && objTechDataReader.HasRows)
                                            {
                                                while (objTechDataReader.Read())
                                                {
                                                    DynamicData = new DynamicDataForForm();
                                                    DynamicData.key = Convert.ToString(objTechDataReader["EmployeeId"]);
                                                    DynamicData.value = Convert.ToString(objTechDataReader["EmployeeName"]);
                                                    lst_configDetail.Add(DynamicData);
                                                }
                                            }
                                        }
                                    }
                                    // The ELogistics list comes from the RentalE2E transaction
                                    // database, again with EmployeeId and EmployeeName columns.
                                    if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.ELogistics)
                                    {
                                        employeeParameters = new()
                                        {
                                            dbHelperRentalE2E.GetParameter(DBParameterLocal.Company,dynamicInfo["company"].ToString()),
                                        };
                                        // Same reader pattern as the two lists above.
                                        using (DbDataReader elogisticsTechDataReader = dbHelperRentalE2E.GetDataReader(DBPropertyLocal.GetEmployeeListELogistics, employeeParameters, CommandType.StoredProcedure))
                                        {
                                            if (elogisticsTechDataReader != null && elogisticsTechDataReader.HasRows)
                                            {
                                                while (elogisticsTechDataReader.Read())
                                                {
                                                    DynamicData = new DynamicDataForForm();
                                                    DynamicData.key = Convert.ToString(elogisticsTechDataReader["EmployeeId"]);
                                                    DynamicData.value = Convert.ToString(elogisticsTechDataReader["EmployeeName"]);
                                                    lst_configDetail.Add(DynamicData);
                                                }
                                            }
                                        }
                                    }
                                    // The list is stored even when empty, so the form sees the
                                    // field with no options.
                                    if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                    {
                                        // Keyed by FieldName, so only the first employee row of
                                        // the template is kept.
                                        DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                    }
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "workorder") //from ERP
                            {
                                List<DbParameter> parametersErp = null;

                                #region WODetails
                                // Unlike the other branches, these keys are not checked first. A
                                // missing company, serviceOrder or serviceSegment throws and ends
                                // the whole call through the outer catch.
                                parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.ServiceOrder,dynamicInfo["serviceOrder"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.ServiceSegment,dynamicInfo["serviceSegment"].ToString()),
                                };
                                // Only the first table and first row are used, and the result
                                // stays in the shared ds_CustomerDetail, where a later
                                // customerinfo row can still see it.
                                ds_CustomerDetail = dbHelperERP.GetDataSet(DBProperty.GetWorkOrderInformationByWorkOrder, parametersErp, CommandType.StoredProcedure);
                                if (ds_CustomerDetail.Tables[0] != null && ds_CustomerDetail.Tables[0].Rows.Count > 0)
                                {
                                    // The column is selected by FieldName, and only the first row
                                    // is used.
                                    DynamicData.key = ds_CustomerDetail.Tables[0].Rows[0][ds.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                                    DynamicData.value = ds_CustomerDetail.Tables[0].Rows[0][ds.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                                    lst_configDetail.Add(DynamicData);
                                    // Each workorder field reruns the query, so a template with
                                    // three workorder fields fetches the same work order three
                                    // times.
                                    if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                    {
                                        DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                    }
                                }
                                #endregion
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "dates")
                            {
                                // Date fields get an empty placeholder so that the key exists for
                                // the form.
                                DynamicData.key = "";
                                // An empty string in both key and value, not null.
                                DynamicData.value = "";
                                lst_configDetail.Add(DynamicData);
                                // A second date field with the same FieldName keeps the first
                                // placeholder.
                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                {
                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "customerinfo")
                            {
                                // Stays null when moduleId matches none of the four modules below,
                                // in which case no query runs.
                                List<DbParameter> parametersErp = null;
                                if (sourceName.ToLower() != ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() &&
                                  dynamicInfo.ContainsKey("moduleId") && dynamicInfo.ContainsKey("company"))
                                {
                                    #region CustomerDetail      
                                    // Service and ELogistics look up the customer by work order.
                                    // Inspection and TransferIn look it up by unit.
                                    if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.Service || Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.ELogistics)
                                    {
                                        // serviceOrder is not checked before this point, so a
                                        // missing key throws KeyNotFoundException and ends the
                                        // call.
                                        parametersErp = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.ServiceOrder,dynamicInfo["serviceOrder"].ToString())
                                        };
                                        ds_CustomerDetail = dbHelperERP.GetDataSet(DBProperty.GetCustomerInformationByWorkOrder, parametersErp, CommandType.StoredProcedure);
                                    }
                                    else if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.Inspection)
                                    {
                                        // Inspection and TransferIn call the same procedure with
                                        // the same two parameters; unitNo must be present.
                                        parametersErp = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString())
                                        };
                                        ds_CustomerDetail = dbHelperERP.GetDataSet(DBProperty.GetCustomerInformationByUnit, parametersErp, CommandType.StoredProcedure);
                                    }
                                    else if (Convert.ToInt32(dynamicInfo["moduleId"]) == (int)FormType.TransferIn)
                                    {
                                        parametersErp = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString())
                                        };
                                        // Same lookup as the Inspection branch above.
                                        ds_CustomerDetail = dbHelperERP.GetDataSet(DBProperty.GetCustomerInformationByUnit, parametersErp, CommandType.StoredProcedure);
                                    }
                                    // When no module branch ran, ds_CustomerDetail still holds
                                    // whatever an earlier workorder or customerinfo row loaded, or
                                    // null if none ran; the null test covers only the second case.
                                    if (ds_CustomerDetail != null && ds_CustomerDetail.Tables[0] != null && ds_CustomerDetail.Tables[0].Rows.Count > 0)
                                    {
                                        // The column is selected by FieldName from the first
                                        // customer row.
                                        DynamicData.key = ds_CustomerDetail.Tables[0].Rows[0][ds.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                                        DynamicData.value = ds_CustomerDetail.Tables[0].Rows[0][ds.Tables[0].Rows[i]["FieldName"].ToString()].ToString();
                                        lst_configDetail.Add(DynamicData);
                                        if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                        {
                                            DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                        }
                                    }
                                    #endregion
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "servicecenters")
                            {
                                // Without a company key the row adds nothing.
                                if (dynamicInfo.ContainsKey("company"))
                                {
                                    // The hauling flag depends only on the FieldName:
                                    // "HaulingServiceCenters" in any case gives "1", any other
                                    // name gives "0", so the same data source can yield both
                                    // lists.
                                    List<DbParameter> listforSeriveCenters = new()
                                    {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.IsHaulingOnly,ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "haulingservicecenters" ? "1" : "0"),
                                    };
                                    // Each reader row must expose ServiceCenterId and
                                    // ServiceCenterName.
                                    using (DbDataReader objserviceCenterReader = dbHelperERP.GetDataReader(DBProperty.GetServiceCenter, listforSeriveCenters, CommandType.StoredProcedure))
                                    {
                                        if (objserviceCenterReader != null && objserviceCenterReader.HasRows)
                                        {
                                            while (objserviceCenterReader.Read())
                                            {
                                                DynamicData = new DynamicDataForForm();
                                                // Id as key and name as value; the item created at
                                                // the start of the row is replaced.
                                                DynamicData.key = Convert.ToString(objserviceCenterReader["ServiceCenterId"]);
                                                DynamicData.value = Convert.ToString(objserviceCenterReader["ServiceCenterName"]);
                                                lst_configDetail.Add(DynamicData);

                                            }
                                        }
                                    }
                                    // Keyed by FieldName, so the hauling list and the regular list
                                    // can both be present.
                                    if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                    {
                                        // The list is stored even when empty, so the field is
                                        // present with no options.
                                        DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                    }
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "rentalcontract")
                            {
                                // The rentalcontract field needs no query; a missing
                                // rentalContractNo key throws KeyNotFoundException and, being
                                // outside any inner try, ends the call.
                                if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "rentalcontract")
                                {
                                    // The key is the FieldName as configured, not the lowercased
                                    // form used in the test.
                                    DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                    DynamicData.value = dynamicInfo["rentalContractNo"].ToString();
                                    // Rental contract fields are appended to ConfigDetails, not
                                    // lst_configDetail. They only reach the result through the
                                    // DataSourceName entry at the end of this branch.
                                    ConfigDetails.Add(DynamicData);
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "rentalreturndate")
                                {
                                    // Stays null when the contract number or customer code is
                                    // empty, which leads to the empty-value branch below.
                                    GetRentalSalesOrderResponse rentalOrderHistory = null;
                                    try
                                    {
                                        // Reading a key that is not present in dynamicInfo throws
                                        // KeyNotFoundException. Here that lands in the empty catch
                                        // below, so the field is still added, but without a key
                                        // and value set.
                                        if (!string.IsNullOrEmpty(dynamicInfo["rentalContractNo"]) && !string.IsNullOrEmpty(dynamicInfo["customerCode"]))
                                        {
                                            // IntegratorUrl is read per field, for this tenant; if
                                            // the call returns null, reading Value throws
                                            // NullReferenceException, which the empty catch
                                            // swallows.
                                            MstApplicationConfiguration intUrl = localRepository.GetAppSettingByKey("IntegratorUrl", tenantCode);
                                            EquipmentTransaction objEquipmentTransactionDetails = new EquipmentTransaction();
                                            // Beyond the two keys tested above, company, unitNo
                                            // and rentalPositionNo must also be present; a missing
                                            // one throws inside the try and leaves the item with
                                            // no key.
                                            rentalOrderHistory = objEquipmentTransactionDetails.GetRentalOrderHistory(dynamicInfo["company"].ToString(), intUrl.Value, dynamicInfo["unitNo"].ToString(), dynamicInfo["rentalContractNo"].ToString(), dynamicInfo["rentalPositionNo"].ToString(), dynamicInfo["customerCode"].ToString());
                                        }
                                        // All three levels of the response must be non-null before
                                        // the end date is read.
                                        if (rentalOrderHistory != null && rentalOrderHistory.ESAOrderHistory != null && rentalOrderHistory.ESAOrderHistory.rentalContract != null)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // Stored as a DateTime, not a string. The empty-result
                                            // path stores "", so consumers must accept either
                                            // type.
                                            DynamicData.value = Convert.ToDateTime(rentalOrderHistory.ESAOrderHistory.rentalContract.endDate);
                                        }
                                        else
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // The empty string marks a missing contract or empty
                                            // input, as distinct from a failed lookup, which
                                            // leaves the value unset.
                                            DynamicData.value = "";
                                        }
                                    }
                                    catch { }
                                    // Added whether or not the lookup succeeded; if
                                    // Convert.ToDateTime threw, the key was already set to the
                                    // FieldName and only the value is missing.
                                    ConfigDetails.Add(DynamicData);
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "rentaloffice")
                                {
                                    // Every rental-line field needs the unitNo, rentalContractNo,
                                    // rentalPositionNo and ActivityID keys. Each field runs its
                                    // own GetRentalLineInfo query.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };
                                    // The rental line query takes five values from dynamicInfo,
                                    // none of them checked first. With no row the field is left
                                    // out of ConfigDetails altogether, unlike rentalsubtype or
                                    // shipfrom, which fall back to an empty value.
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        // Creates a fresh object here. The sibling fields instead
                                        // fill the DynamicData created for this row.
                                        DynamicData = new DynamicDataForForm();
                                        // Keyed by the FieldName as configured, with the
                                        // RentalOfficeCode column of the first row.
                                        DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                        DynamicData.value = dsLineInfo.Tables[0].Rows[0]["RentalOfficeCode"].ToString();
                                        ConfigDetails.Add(DynamicData);
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "fromcompany")
                                {
                                    // Same five-key rental line query; the field is added only
                                    // when a row comes back.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        // Reads the FromCompany column of the first row.
                                        DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                        DynamicData.value = dsLineInfo.Tables[0].Rows[0]["FromCompany"].ToString();
                                        ConfigDetails.Add(DynamicData);
                                    }
                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "tocompany")
                                {
                                    // Same query again, this time for the ToCompany column.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                        DynamicData.value = dsLineInfo.Tables[0].Rows[0]["ToCompany"].ToString();
                                        ConfigDetails.Add(DynamicData);
                                    }
                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "fromaddress")
                                {
                                    // Starts the two-step address lookup from the FromAddress code
                                    // of the rental line.
                                    List<DbParameter> parametersErp = new()
                                {
                                   dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                };

                                    // Stays empty when the rental line query returns no row, which
                                    // skips the address query.
                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        // A DBNull FromAddress becomes an empty string through
                                        // ToString, so the address query is also skipped.
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["FromAddress"].ToString();
                                    }
                                    // Address-based fields make two queries: the rental line
                                    // supplies an address code, which is then resolved through
                                    // GetAddressInfo. An empty code skips the second query and
                                    // adds nothing.
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        // Only company and the address code are needed for the
                                        // address lookup.
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        // Only the first address row is read; with none, the field
                                        // is left out.
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // Keeps the AddressName column as the value.
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["AddressName"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "toaddress")
                                {
                                    // Same two-step lookup as fromaddress, starting from the
                                    // ToAddress code of the rental line.
                                    List<DbParameter> parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                };
                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        // A DBNull ToAddress becomes an empty string and skips the
                                        // address query.
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["ToAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["AddressName"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }

                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "fromstate")
                                {
                                    // Reruns both queries from the FromAddress code and keeps the
                                    // State column; with fromaddress, fromstate, fromcity and
                                    // fromzipcode all configured, the same rental line and address
                                    // are fetched four times each.
                                    List<DbParameter> parametersErp = new()
                                {
                                   dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                   dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                };

                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        // Reads the same FromAddress code as the fromaddress
                                        // field.
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["FromAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // State from the first address row.
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["State"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }
                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "tostate")
                                {
                                    // The ToAddress counterpart of fromstate.
                                    List<DbParameter> parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                };

                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["ToAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // State of the destination address.
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["State"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }

                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "fromcity")
                                {
                                    // Reruns both queries from the FromAddress code and keeps the
                                    // City column.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };

                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["FromAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // City from the first address row.
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["City"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "tocity")
                                {
                                    // The ToAddress counterpart of fromcity, keeping the City
                                    // column.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };
                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["ToAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["City"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }
                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "fromzipcode")
                                {
                                    // Reruns both queries from the FromAddress code and keeps the
                                    // ZipCode column.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };
                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["FromAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            // ZipCode from the first address row.
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["ZipCode"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "tozipcode")
                                {
                                    // The ToAddress counterpart of fromzipcode.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                    };
                                    string strAdderss = string.Empty;
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        strAdderss = dsLineInfo.Tables[0].Rows[0]["ToAddress"].ToString();
                                    }
                                    if (strAdderss != null && strAdderss != "")
                                    {
                                        List<DbParameter> parametersErp1 = new()
                                        {
                                            dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                            dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(strAdderss))
                                        };
                                        DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                        if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                        {
                                            DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                            DynamicData.value = dsAddressInfo.Tables[0].Rows[0]["ZipCode"].ToString();
                                            ConfigDetails.Add(DynamicData);
                                        }
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "shipfrom")
                                {
                                    // Starts empty and stays empty on every failure path below.
                                    string ShipFromAddress = string.Empty;
                                    getEquipmentTransactionDetailsResponse shipFromTransactions = null;
                                    try
                                    {
                                        // Everything from reading the setting to formatting the
                                        // address sits inside this try, so any failure, including
                                        // a missing company or unitNo key, yields an empty value
                                        // instead of ending the call.
                                        MstApplicationConfiguration intUrl = localRepository.GetAppSettingByKey("IntegratorUrl", tenantCode);
                                        EquipmentTransaction objEquipmentTransactionDetails = new EquipmentTransaction();
                                        // Only the first transaction in the response is consulted
                                        // below.
                                        shipFromTransactions = objEquipmentTransactionDetails.GetEquipmentTransactionDetails(dynamicInfo["company"].ToString(), intUrl.Value, dynamicInfo["unitNo"].ToString());
                                        if (shipFromTransactions != null && shipFromTransactions.INSPEquipmentTransaction != null && shipFromTransactions.INSPEquipmentTransaction.Count > 0)
                                        {
                                            // An empty transaction yields an empty address and
                                            // skips the address lookup. Otherwise the address code
                                            // is kept as the value unless the ERP lookup finds a
                                            // row to format with SetAddress.
                                            ShipFromAddress = shipFromTransactions.INSPEquipmentTransaction[0].EquipmentTransaction.ToString() == "" ? "" : shipFromTransactions.INSPEquipmentTransaction[0].ShipFromAddress.ToString();
                                            if (ShipFromAddress != null && ShipFromAddress != "")
                                            {
                                                List<DbParameter> parametersErp1 = new()
                                                {
                                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                                    dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(ShipFromAddress))
                                                };
                                                // Resolves the ship-from code through the same
                                                // address procedure used by the rental address
                                                // fields.
                                                DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                                if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                                {
                                                    // SetAddress receives the Address column of the
                                                    // first address row, and its result replaces the
                                                    // code.
                                                    ShipFromAddress = SetAddress(dsAddressInfo.Tables[0].Rows[0]["Address"].ToString());
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty or null transaction list gives an empty
                                            // value.
                                            ShipFromAddress = "";
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception in the lookup also gives an empty value.
                                        ShipFromAddress = "";
                                    }
                                    // Always added, so shipfrom is present in the rentalcontract
                                    // entry even when its value is empty.
                                    DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                    DynamicData.value = ShipFromAddress;
                                    ConfigDetails.Add(DynamicData);
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "shipto")
                                {
                                    // Built the same way as ship-from, but from the destination
                                    // address of the first transaction.
                                    string ShipToAddress = string.Empty;
                                    getEquipmentTransactionDetailsResponse shipToTransactions = null;
                                    try
                                    {
                                        MstApplicationConfiguration intUrl = localRepository.GetAppSettingByKey("IntegratorUrl", tenantCode);
                                        EquipmentTransaction objEquipmentTransactionDetails = new EquipmentTransaction();
                                        // A second integrator call, separate from the ship-from
                                        // one, even when both fields are configured.
                                        shipToTransactions = objEquipmentTransactionDetails.GetEquipmentTransactionDetails(dynamicInfo["company"].ToString(), intUrl.Value, dynamicInfo["unitNo"].ToString());
                                        if (shipToTransactions != null && shipToTransactions.INSPEquipmentTransaction != null && shipToTransactions.INSPEquipmentTransaction.Count > 0)
                                        {
                                            // Same rule as ship-from, reading the ShipToAddress of
                                            // the first transaction.
                                            ShipToAddress = shipToTransactions.INSPEquipmentTransaction[0].EquipmentTransaction.ToString() == "" ? "" : shipToTransactions.INSPEquipmentTransaction[0].ShipToAddress.ToString();
                                            if (ShipToAddress != null && ShipToAddress != "")
                                            {
                                                List<DbParameter> parametersErp1 = new()
                                                {
                                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                                    dbHelperERP.GetParameter(DBParameter.AddressCode,Convert.ToString(ShipToAddress))
                                                };
                                                DataSet dsAddressInfo = dbHelperERP.GetDataSet(DBProperty.GetAddressInfo, parametersErp1, CommandType.StoredProcedure);
                                                if (dsAddressInfo != null && dsAddressInfo.Tables[0] != null && dsAddressInfo.Tables[0].Rows.Count > 0)
                                                {
                                                    ShipToAddress = SetAddress(dsAddressInfo.Tables[0].Rows[0]["Address"].ToString());
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty or null transaction list gives an empty
                                            // value.
                                            ShipToAddress = "";
                                        }
                                    }
                                    catch
                                    {
                                        ShipToAddress = "";
                                    }
                                    // Always added, so shipto is present even when empty.
                                    DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                    DynamicData.value = ShipToAddress;
                                    ConfigDetails.Add(DynamicData);
                                }

                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "location")
                                {
                                    List<DbParameter> parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                };

                                    // Location is looked up by unit only, without the rental line
                                    // keys.
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetEquipmentLocation, parametersErp, CommandType.StoredProcedure);

                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                        // Reads the LOCATION column of the first row; with no row
                                        // the field is left out.
                                        DynamicData.value = dsLineInfo.Tables[0].Rows[0]["LOCATION"].ToString();
                                        ConfigDetails.Add(DynamicData);
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "carrier")
                                {
                                    // Same five-key rental line query as the other line-based
                                    // fields.
                                    List<DbParameter> parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                };
                                    DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                    {
                                        DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                        // Reads the Carrier column of the first line row.
                                        DynamicData.value = dsLineInfo.Tables[0].Rows[0]["Carrier"].ToString();
                                        ConfigDetails.Add(DynamicData);
                                    }
                                }
                                else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "rentalsubtype" &&
                                    dynamicInfo["rentalContractNo"] != null && dynamicInfo["rentalContractNo"].ToString() != "")
                                {
                                    // Reached only when rentalContractNo is present and non-empty;
                                    // with an empty contract number this row matches no
                                    // rentalcontract field and adds nothing, although the entry
                                    // below is still stored.
                                    DataSet dsRentalSubType = null;
                                    string rentalSubType = string.Empty;
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                        dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString())
                                    };
                                    // GetDataSets is used here rather than GetDataSet; only the
                                    // first table and first row are read.
                                    dsRentalSubType = dbHelperERP.GetDataSets(DBProperty.GetRentalSubTypeInfo, parametersErp, CommandType.StoredProcedure);
                                    if (dsRentalSubType != null && dsRentalSubType.Tables[0] != null && dsRentalSubType.Tables[0].Rows.Count > 0)
                                    {
                                        rentalSubType = dsRentalSubType.Tables[0].Rows[0]["RentalSubType"].ToString();
                                    }
                                    // Added even when no row was found, with an empty string as
                                    // the value.
                                    DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                    DynamicData.value = rentalSubType;
                                    ConfigDetails.Add(DynamicData);
                                }

                                // ConfigDetails is one list shared by every rentalcontract row, so
                                // this entry collects all rental contract fields in template
                                // order. The overwrite in the else branch reassigns that same
                                // list.
                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                {
                                    // Stored by reference, so fields added by later rentalcontract
                                    // rows show up in this entry without another Add.
                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), ConfigDetails);
                                }
                                else
                                {
                                    // A reassignment of the same list; it replaces nothing else,
                                    // since only this branch stores under this key.
                                    DynamicTemplatedata[ds.Tables[0].Rows[i]["DataSourceName"].ToString()] = ConfigDetails;
                                }

                            }

                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower().Trim() == "purpose")
                            {
                                // transactionType stays empty only when the mapping query returns
                                // no rows; rows without a match set it to null instead.
                                var transactionType = String.Empty;
                                var erpPurpose = string.Empty;
                                // Stays null unless the setting enables the integrator lookup.
                                getEquipmentTransactionDetailsResponse equipmentTransactions = null;
                                try
                                {
                                    // Read on every purpose row, for this tenant; the value is
                                    // compared as text below.
                                    string isPurposeFromERP = (localRepository.GetAppSettingByKey("IsPurposeFromERP", tenantCode)).Value;
                                    // Only the exact lowercase string "true" enables the
                                    // integrator lookup. Any other value, or an exception such as
                                    // a missing setting, falls back to "NoTransaction".
                                    if (isPurposeFromERP != null && isPurposeFromERP == "true")
                                    {
                                        MstApplicationConfiguration intUrl = localRepository.GetAppSettingByKey("IntegratorUrl", tenantCode);
                                        EquipmentTransaction objEquipmentTransactionDetails = new EquipmentTransaction();
                                        // Needs company and unitNo in dynamicInfo; a missing key
                                        // throws inside this try and falls back to NoTransaction.
                                        equipmentTransactions = objEquipmentTransactionDetails.GetEquipmentTransactionDetails(dynamicInfo["company"].ToString(), intUrl.Value, dynamicInfo["unitNo"].ToString());
                                        if (equipmentTransactions != null && equipmentTransactions.INSPEquipmentTransaction != null && equipmentTransactions.INSPEquipmentTransaction.Count > 0)
                                        {
                                            // An empty transaction becomes "NoTransaction", so a
                                            // mapping row configured for that value can still
                                            // supply a purpose.
                                            erpPurpose = equipmentTransactions.INSPEquipmentTransaction[0].EquipmentTransaction.ToString() == "" ? "NoTransaction" : equipmentTransactions.INSPEquipmentTransaction[0].EquipmentTransaction.ToString();
                                        }
                                        else
                                        {
                                            // No transactions, or a null list, also falls back to
                                            // NoTransaction.
                                            erpPurpose = "NoTransaction";
                                        }
                                    }
                                    else
                                    {
                                        erpPurpose = "NoTransaction";
                                    }
                                }
                                catch
                                {
                                    // Any failure in the setting read or the integrator call lands
                                    // here.
                                    erpPurpose = "NoTransaction";
                                }
                                // Every path above assigns a non-empty erpPurpose, so the mapping
                                // lookup always runs.
                                if (erpPurpose != string.Empty)
                                {
                                    // The mapping table is read from the LocalTransaction
                                    // database. The parameter is created through dbHelper, but it
                                    // is passed to this helper.
                                    DBHelper dbHelpeAPP = new DBHelper(tenantData, DatabaseType.LocalTransaction);
                                    // Only the company is passed; the ERP purpose is matched in
                                    // memory against every mapping row returned.
                                    List<DbParameter> parametersErp = new()
                                    {
                                        dbHelper.GetParameter(DBParameterLocal.Company,dynamicInfo["company"].ToString()),
                                    };

                                    // Each mapping row must have ERPPurpose and Purpose columns. A
                                    // DBNull ERPPurpose makes the ToLower call in the filter throw
                                    // NullReferenceException, which is outside the inner try and
                                    // ends the call through the outer catch.
                                    var dsEquipmentTransactionpurposes = dbHelpeAPP.GetDataSet(DBPropertyLocal.getPurposeMappings, parametersErp, CommandType.StoredProcedure);
                                    if (dsEquipmentTransactionpurposes != null && dsEquipmentTransactionpurposes.Tables[0] != null && dsEquipmentTransactionpurposes.Tables[0].Rows.Count > 0)
                                    {
                                        // The match ignores case. If no mapping row matches,
                                        // FirstOrDefault leaves transactionType null, and null is
                                        // stored as the value.
                                        transactionType = dsEquipmentTransactionpurposes.Tables[0].AsEnumerable().Where(a => a.Field<String>("ERPPurpose").ToLower() == erpPurpose.ToLower()).Select(row => row.Field<String>("Purpose")).FirstOrDefault();
                                    }
                                    // The purpose entry is keyed by DataSourceName, not FieldName.
                                    // Only the first purpose row is kept.
                                    DynamicData.key = ds.Tables[0].Rows[i]["DataSourceName"].ToString();
                                    // For example, erpPurpose "NoTransaction" and a mapping row
                                    // whose ERPPurpose is "notransaction" give that row's Purpose
                                    // as the value; with no mapping rows at all, the value is an
                                    // empty string instead.
                                    DynamicData.value = transactionType;
                                    lst_configDetail.Add(DynamicData);
                                    if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                    {
                                        DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), lst_configDetail);
                                    }
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["FieldName"].ToString().ToLower().Trim() == "rentaloffice")
                            {
                                // Reached only when DataSourceName matched none of the names
                                // above, so a rentaloffice FieldName under any other data source
                                // lands here. Unlike the rentalcontract variant, it stores its own
                                // list under the FieldName, and all five rental keys must be
                                // present.
                                List<DbParameter> parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.Company,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalContractNo,dynamicInfo["rentalContractNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.RentalPositionNo,dynamicInfo["rentalPositionNo"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.ActivityMasterID,dynamicInfo["ActivityID"].ToString())
                                };
                                DataSet dsLineInfo = dbHelperERP.GetDataSet(DBProperty.GetRentalLineInfo, parametersErp, CommandType.StoredProcedure);
                                // With no line row the field adds nothing.
                                if (dsLineInfo != null && dsLineInfo.Tables[0] != null && dsLineInfo.Tables[0].Rows.Count > 0)
                                {
                                    DynamicData.key = ds.Tables[0].Rows[i]["FieldName"].ToString();
                                    DynamicData.value = dsLineInfo.Tables[0].Rows[0]["RentalOfficeCode"].ToString();
                                    lst_configDetail.Add(DynamicData);
                                    if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["FieldName"].ToString()))
                                    {
                                        DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["FieldName"].ToString(), lst_configDetail);
                                    }
                                }
                            }
                            else if (ds.Tables[0].Rows[i]["DataSourceName"].ToString().ToLower() == "meterreading" && !MeterCheck && Convert.ToBoolean(dynamicInfo["IsUserMeterAuthorized"]) && dynamicInfo["EquipmentType"].ToString().ToLower().Trim() == "model" && !isOffline)
                            {
                                // Set before the query runs, so only the first qualifying
                                // meterreading row reaches the ERP. Any later meterreading row
                                // fails the !MeterCheck test and produces nothing.
                                MeterCheck = true;
                                // The guards are checked left to right and only after
                                // DataSourceName matches. IsUserMeterAuthorized goes through
                                // Convert.ToBoolean, which accepts "true" or "false" in any case
                                // and throws FormatException for text such as "1". When any guard
                                // fails, nothing is stored and the 15-row skip does not happen, so
                                // the following rows go through the normal branches. The company
                                // travels under the CompanyName parameter here, not Company.
                                List<DbParameter> parametersErp = new()
                                {
                                    dbHelperERP.GetParameter(DBParameter.CompanyName,dynamicInfo["company"].ToString()),
                                    dbHelperERP.GetParameter(DBParameter.UnitNo,dynamicInfo["unitNo"].ToString()),
                                };
                                // Expects two tables: the first row of Tables[0] holds METER1 to
                                // METER4 and METERTYPE1 to METERTYPE4, and Tables[1] holds history
                                // rows with METERNO, METERREADING and SEQUENCENO.
                                DataSet meterTypesDataset = dbHelperERP.GetDataSets(DBProperty.GetMeterInfo, parametersErp, CommandType.StoredProcedure);
                                // Requires a second table (the reading history) as well as at
                                // least one meter-setup row. If either is missing, the data source
                                // is still stored below, but with an empty list.
                                if (meterTypesDataset != null && meterTypesDataset.Tables != null && meterTypesDataset.Tables.Count > 1 && meterTypesDataset.Tables[0].Rows.Count > 0 && meterTypesDataset.Tables[0].Rows.Count > 0)
                                {
                                    // Each of the four meter slots is emitted only when its METER
                                    // column is non-zero. The keys carry the slot number as a
                                    // suffix, e.g. "MeterTypeNo_1" or "TotalReading_1", and the
                                    // client matches on those names.
                                    if (Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER1"]) != 0)
                                    {
                                        // Each active slot adds six items in a fixed order:
                                        // MeterTypeNo, MeterType, MeterNo, then CurrentReading,
                                        // MeterSequence and TotalReading. For example, METER1 = 5,
                                        // METER2 = 0, METER3 = 7 and METER4 = 0 produce twelve
                                        // items for slots 1 and 3, and MeterNo_3 is still 3.
                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterTypeNo_" + 1;
                                        // The value is the METER1 number itself as an int, while
                                        // MeterNo_1 below carries the slot number. A DBNull METER
                                        // column makes Convert.ToInt32 throw InvalidCastException
                                        // and ends the call.
                                        DynamicData.value = Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER1"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterType_" + 1;
                                        DynamicData.value = Convert.ToString(meterTypesDataset.Tables[0].Rows[0]["METERTYPE1"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterNo_" + 1;
                                        // The slot number, independent of the METER value stored
                                        // above.
                                        DynamicData.value = 1;
                                        meterConfigDetails.Add(DynamicData);

                                        if (meterTypesDataset.Tables[1].Rows.Count > 0)
                                        {
                                            // Runs once per meter slot over every history row in
                                            // Tables[1], keeping only rows whose METERNO matches
                                            // the slot. latestSequenceNo starts at 1, so a row
                                            // with SEQUENCENO below 1 is added to the total but
                                            // never becomes the current reading.
                                            double totalMeterReading = 0;
                                            int latestSequenceNo = 1;
                                            double currentMeterReading = 0;
                                            for (int y = 0; y < meterTypesDataset.Tables[1].Rows.Count; y++)
                                            {
                                                if (Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["METERNO"]) == 1)
                                                {
                                                    // Every matching reading counts toward the total,
                                                    // not only the latest one.
                                                    totalMeterReading = totalMeterReading + Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                    // Uses <= so that, among rows with equal sequence
                                                    // numbers, the later row in result order wins. For
                                                    // example, rows for meter 1 of (seq 1, 100), (seq 3,
                                                    // 250) and (seq 2, 180) give a total of 530, a
                                                    // current reading of 250 and a sequence of 3.
                                                    if (latestSequenceNo <= Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]))
                                                    {
                                                        // The sequence kept here becomes the reference for
                                                        // the next comparison, so a later row with a lower
                                                        // sequence is summed but does not replace the
                                                        // current reading.
                                                        currentMeterReading = Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                        latestSequenceNo = Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]);
                                                    }
                                                }
                                            }
                                            // If Tables[1] has rows but none for this meter, these
                                            // values stay at their initial 0, 1 and 0. That is the
                                            // same result as the empty-history branch below.
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 1;
                                            // Stored as doubles here, while the empty-history
                                            // branch stores the int 0, so the runtime type under
                                            // the same key can differ between units.
                                            DynamicData.value = currentMeterReading;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 1;
                                            DynamicData.value = latestSequenceNo;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 1;
                                            DynamicData.value = totalMeterReading;
                                            meterConfigDetails.Add(DynamicData);
                                        }
                                        else
                                        {
                                            // With no history at all the slot still gets the full
                                            // trio of values: current 0, sequence 1, total 0. The
                                            // form therefore always finds all six keys for an
                                            // active meter.
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 1;
                                            // An int 0, not a double, unlike the history branch.
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 1;
                                            DynamicData.value = 1;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 1;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);
                                        }
                                    }
                                    // Slot 2 repeats slot 1 with METER2, METERTYPE2 and history
                                    // rows whose METERNO is 2; the slots are independent, so slot
                                    // 2 can appear without slot 1.
                                    if (Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER2"]) != 0)
                                    {
                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterTypeNo_" + 2;
                                        // METER2 as an int, with the same DBNull behaviour as slot
                                        // 1.
                                        DynamicData.value = Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER2"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterType_" + 2;
                                        DynamicData.value = Convert.ToString(meterTypesDataset.Tables[0].Rows[0]["METERTYPE2"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterNo_" + 2;
                                        DynamicData.value = 2;
                                        meterConfigDetails.Add(DynamicData);

                                        if (meterTypesDataset.Tables[1].Rows.Count > 0)
                                        {
                                            double totalMeterReading = 0;
                                            int latestSequenceNo = 1;
                                            double currentMeterReading = 0;
                                            for (int y = 0; y < meterTypesDataset.Tables[1].Rows.Count; y++)
                                            {
                                                // The history scan restarts for each active slot, so
                                                // Tables[1] is walked once per active meter.
                                                if (Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["METERNO"]) == 2)
                                                {
                                                    totalMeterReading = totalMeterReading + Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                    if (latestSequenceNo <= Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]))
                                                    {
                                                        currentMeterReading = Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                        latestSequenceNo = Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]);
                                                    }
                                                }
                                            }
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 2;
                                            DynamicData.value = currentMeterReading;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 2;
                                            DynamicData.value = latestSequenceNo;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 2;
                                            DynamicData.value = totalMeterReading;
                                            meterConfigDetails.Add(DynamicData);
                                        }
                                        else
                                        {
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 2;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 2;
                                            DynamicData.value = 1;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 2;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);

                                        }
                                    }
                                    // Slot 3, built the same way from METER3, METERTYPE3 and
                                    // history rows whose METERNO is 3.
                                    if (Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER3"]) != 0)
                                    {
                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterTypeNo_" + 3;
                                        DynamicData.value = Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER3"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterType_" + 3;
                                        DynamicData.value = Convert.ToString(meterTypesDataset.Tables[0].Rows[0]["METERTYPE3"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterNo_" + 3;
                                        DynamicData.value = 3;
                                        meterConfigDetails.Add(DynamicData);

                                        if (meterTypesDataset.Tables[1].Rows.Count > 0)
                                        {
                                            double totalMeterReading = 0;
                                            int latestSequenceNo = 1;
                                            double currentMeterReading = 0;
                                            for (int y = 0; y < meterTypesDataset.Tables[1].Rows.Count; y++)
                                            {
                                                // Only history rows for meter 3 contribute to this
                                                // slot.
                                                if (Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["METERNO"]) == 3)
                                                {
                                                    totalMeterReading = totalMeterReading + Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                    if (latestSequenceNo <= Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]))
                                                    {
                                                        currentMeterReading = Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                        latestSequenceNo = Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]);
                                                    }
                                                }
                                            }
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 3;
                                            DynamicData.value = currentMeterReading;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 3;
                                            DynamicData.value = latestSequenceNo;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 3;
                                            DynamicData.value = totalMeterReading;
                                            meterConfigDetails.Add(DynamicData);
                                        }
                                        else
                                        {
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 3;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 3;
                                            DynamicData.value = 1;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 3;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);
                                        }
                                    }
                                    // Slot 4 is the last one read, so history rows with a METERNO
                                    // above 4 never affect any slot.
                                    if (Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER4"]) != 0)
                                    {
                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterTypeNo_" + 4;
                                        DynamicData.value = Convert.ToInt32(meterTypesDataset.Tables[0].Rows[0]["METER4"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterType_" + 4;
                                        DynamicData.value = Convert.ToString(meterTypesDataset.Tables[0].Rows[0]["METERTYPE4"]);
                                        meterConfigDetails.Add(DynamicData);

                                        DynamicData = new DynamicDataForForm();
                                        DynamicData.key = "MeterNo_" + 4;
                                        DynamicData.value = 4;
                                        meterConfigDetails.Add(DynamicData);

                                        if (meterTypesDataset.Tables[1].Rows.Count > 0)
                                        {
                                            double totalMeterReading = 0;
                                            int latestSequenceNo = 1;
                                            double currentMeterReading = 0;
                                            for (int y = 0; y < meterTypesDataset.Tables[1].Rows.Count; y++)
                                            {
                                                // Only history rows for meter 4 contribute to this
                                                // slot.
                                                if (Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["METERNO"]) == 4)
                                                {
                                                    totalMeterReading = totalMeterReading + Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                    if (latestSequenceNo <= Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]))
                                                    {
                                                        currentMeterReading = Convert.ToDouble(meterTypesDataset.Tables[1].Rows[y]["METERREADING"]);
                                                        latestSequenceNo = Convert.ToInt32(meterTypesDataset.Tables[1].Rows[y]["SEQUENCENO"]);
                                                    }
                                                }
                                            }
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 4;
                                            DynamicData.value = currentMeterReading;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 4;
                                            DynamicData.value = latestSequenceNo;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 4;
                                            DynamicData.value = totalMeterReading;
                                            meterConfigDetails.Add(DynamicData);
                                        }
                                        else
                                        {
                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "CurrentReading_" + 4;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "MeterSequence_" + 4;
                                            DynamicData.value = 1;
                                            meterConfigDetails.Add(DynamicData);

                                            DynamicData = new DynamicDataForForm();
                                            DynamicData.key = "TotalReading_" + 4;
                                            DynamicData.value = 0;
                                            meterConfigDetails.Add(DynamicData);

                                        }
                                    }
                                }
                                // Stores the shared meterConfigDetails list, which is filled at
                                // most once per call because of MeterCheck.
                                if (!DynamicTemplatedata.ContainsKey(ds.Tables[0].Rows[i]["DataSourceName"].ToString()))
                                {
                                    // meterConfigDetails can be empty here when the meter query
                                    // returned fewer than two tables or no setup row, or when
                                    // every METER column was zero.
                                    DynamicTemplatedata.Add(ds.Tables[0].Rows[i]["DataSourceName"].ToString(), meterConfigDetails);
                                }
                                else
                                {
                                    // Reassigns the same shared list; the key can exist here only
                                    // if another row stored under the same DataSourceName before
                                    // this one.
                                    DynamicTemplatedata[ds.Tables[0].Rows[i]["DataSourceName"].ToString()] = meterConfigDetails;
                                }
                                // Advances the row index by 15 past this meterreading row, so with
                                // the loop's own increment the next row examined is i + 16. No
                                // branch processes the 15 rows in between. Changing the number of
                                // meter fields in the template means changing this offset.
                                i = i + 15;
                            }
                        }
                    }
                }
                // The end marker is logged only on success. The catch below writes its own entry.
                if (checkNLOG)
                {
                    // Written only when the start entry was, since both use checkNLOG.
                    NLogger.AddLogDetails((!dynamicInfo.ContainsKey("moduleId") || dynamicInfo["moduleId"] == null) ? (Int16)0 : Convert.ToInt16(dynamicInfo["moduleId"]), dynamicInfo["tenantCode"].ToString(), dynamicInfo.ContainsKey("currentUser") ? dynamicInfo["currentUser"].ToString() : string.Empty,
                                                    (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_END, source);
                }
                // Also reached when the control list is empty, returning an empty dictionary.
                return DynamicTemplatedata;
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, independent of checkNLOG, so a failure can
                // be logged even when no start entry was written.
                if (NLogger.CheckExceptionNLog(dynamicInfo["tenantCode"].ToString(), "api"))
                {
                    // Reuses the parameter dump from the start log when one exists.
                    if (methodInput == string.Empty)
                    {
                        // Because methodInput is an instance member, this test sees any value it
                        // already holds, including one written earlier on the same instance.
                        methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[]
                        {
                    dynamicInfo
                        });
                    }
                    // The exception is serialized with four empty context strings and logged
                    // together with its message, stack trace and the parameter dump.
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dynamicInfo.ContainsKey("moduleId") || dynamicInfo["moduleId"] == null) ? (Int16)0 : Convert.ToInt16(dynamicInfo["moduleId"]), dynamicInfo["tenantCode"].ToString(), dynamicInfo.ContainsKey("currentUser") ? dynamicInfo["currentUser"].ToString() : string.Empty,
                                               (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows with the original stack after logging, so callers still see the
                // failure.
                throw;
            }
        }
    }
}
