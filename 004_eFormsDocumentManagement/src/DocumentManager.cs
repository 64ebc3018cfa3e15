/*
 * Holds shared state for one part of DocumentManager: a distributed cache, a query-string helper
 * and path fields, with the constructor setting the cache before the logger and helper are built.
 */
using System;
using eForms.Common;
using eForms.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;

namespace eForms.DocumentManagement;

public partial class DocumentManager
{
    private readonly IDistributedCache? _distributedCache;
    private bool addNLog = false;
    private eForms.Common.EncryptQueryStringHelper _customQueryStringHelper;
    private IHttpContextAccessor? httpContextAccessor = null;

    private string methodInput = string.Empty;

    private string source = "BAL";

    private string _filePath = "";
    private string _directoryPath = "";
    private string _templateSpecificDirectoryPath = "";

    public DocumentManager(IDistributedCache distributedCache)
    {
        try
        {
            _distributedCache = distributedCache;
            // The cache is assigned first so this NLogger receives it, though the logger object
            // itself is discarded.
            _ = new NLogger(_distributedCache);
            _customQueryStringHelper = new EncryptQueryStringHelper();
        }
        catch (Exception)
        {
            // A bare rethrow keeps the original stack trace, and the caller gets no instance.
            throw;
        }
    }
}
