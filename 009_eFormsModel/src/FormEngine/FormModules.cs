namespace eForms.Model.FormEngine;

// The module ids that the form transaction code compares a transaction's moduleId with. The modules are those of
// eForms.Common.AppEnums.Module: 1 eServiceTech (service orders), 2 eInspection (rental units), 5 eLogistics.

/// <summary>
/// Modules by the dynamic data they fill a form with (TransactionManager.GetDynamicTemplateData).
/// </summary>
public enum FormType
{
    Service = 1,
    Inspection = 2,
    ELogistics = 5,
    TransferIn = 6
}

/// <summary>
/// Workflow categories by the search key their transactions are saved with (TransactionManager.SaveTransactionData):
/// category 1 creates service orders.
/// </summary>
public enum FormModule
{
    WFCreateSO = 1,
    WFPreDelivery = 2,
    WFAccessoryProcess = 3,
    WFModificationRequest = 4
}

/// <summary>
/// Modules by where a unit's configuration comes from (TransactionManager.GetUnitConfigurationDetails): eInspectionPlus
/// for inspections, the service order for the service modules.
/// </summary>
public enum ModuleTypes
{
    EIN = 1,
    Inspection = 2,
    ERS = 5
}
