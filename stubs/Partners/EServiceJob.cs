// Stands in for the eServiceJob document job that takes the files eForms queues in its database (dbo.eJob_SaveFile, from
// DrasavelManager.SendFileToEServiceJob): each file queued with a DRASAVEL archive folder is copied there from where eForms
// put it (FilePath + FileName), so that the archive path eForms records for it (UpdateDRASAVELFilePath) exists. Files
// queued for eTools (no DRASAVELPath) are left to eTools.
using System.Data.SqlClient;

namespace eForms.Stubs.Partners;

public sealed class EServiceJob(string connectionString, ILogger<EServiceJob> logger = null) : BackgroundService
{
    private int _lastDocumentId;

    /// <summary>Copies the files queued since the last run into their archive folders; returns how many it copied.</summary>
    public int RunOnce()
    {
        var queued = new List<(int Id, string FileName, string FilePath, string ArchivePath)>();
        using (var connection = new SqlConnection(connectionString))
        using (var command = new SqlCommand("SELECT DocumentID, FileName, FilePath, DRASAVELPath FROM dbo.EjFile WHERE DocumentID > @Last AND DRASAVELPath IS NOT NULL ORDER BY DocumentID", connection))
        {
            command.Parameters.AddWithValue("@Last", _lastDocumentId);
            connection.Open();
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                queued.Add((reader.GetInt32(0), reader.GetString(1), reader.GetString(2), reader.GetString(3)));
            }
        }
        int copied = 0;
        foreach (var file in queued)
        {
            string source = Path.Combine(file.FilePath, file.FileName), target = Path.Combine(file.ArchivePath, file.FileName);
            if (File.Exists(source))
            {
                Directory.CreateDirectory(file.ArchivePath);
                File.Copy(source, target, true);
                copied++;
            }
            _lastDocumentId = file.Id;
        }
        return copied;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                if (RunOnce() > 0) logger?.LogInformation("eServiceJob: queued files copied to the DRASAVEL archive");
            }
            catch (SqlException e)
            {
                logger?.LogWarning("eServiceJob: the queue can't be read yet ({Message})", e.Message);
            }
            await Task.Delay(TimeSpan.FromSeconds(2), stoppingToken);
        }
    }
}
