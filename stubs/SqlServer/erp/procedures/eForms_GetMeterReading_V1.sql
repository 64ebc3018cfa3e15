-- The meters of a unit (TransactionManager.GetMeterReadingDetailsByUnitNo and the MeterReading data source of
-- GetDynamicTemplateData): one row with the last reading (METER1-4) and type of each of its four meters, then the
-- readings, one per meter.
CREATE PROCEDURE dbo.eForms_GetMeterReading_V1
    @UnitNo NVARCHAR(50),
    @CompanyName NVARCHAR(50)
AS
BEGIN
    SELECT u.UnitNo,
           ISNULL((SELECT m.Reading FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 1), 0) AS METER1,
           ISNULL((SELECT m.Reading FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 2), 0) AS METER2,
           ISNULL((SELECT m.Reading FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 3), 0) AS METER3,
           ISNULL((SELECT m.Reading FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 4), 0) AS METER4,
           ISNULL((SELECT m.MeterType FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 1), N'') AS METERTYPE1,
           ISNULL((SELECT m.MeterType FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 2), N'') AS METERTYPE2,
           ISNULL((SELECT m.MeterType FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 3), N'') AS METERTYPE3,
           ISNULL((SELECT m.MeterType FROM dbo.ErpUnitMeter m WHERE m.Company = u.Company AND m.UnitNo = u.UnitNo AND m.MeterNo = 4), N'') AS METERTYPE4
    FROM dbo.ErpUnit u
    WHERE u.Company = @CompanyName AND u.UnitNo = @UnitNo;
    SELECT m.MeterNo AS METERNO, m.Reading AS METERREADING, 1 AS SEQUENCENO
    FROM dbo.ErpUnitMeter m
    WHERE m.Company = @CompanyName AND m.UnitNo = @UnitNo
    ORDER BY m.MeterNo;
END
