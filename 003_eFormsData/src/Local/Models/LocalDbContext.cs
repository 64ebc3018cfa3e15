/*
 * Defines the Entity Framework Core model for a tenant database and how each table's rows are
 * identified. The DbSet properties expose tables by name, as in _context.MstUser, while
 * OnModelCreating sets primary keys and also brings in entities that have no property, which
 * callers reach through Set<T>(), as GetModules does with MstModule. The provider and connection
 * come only from the options given to the constructor, so the database a context instance uses is
 * fixed when it is created. By default EF Core builds this model once per context type and caches
 * it, so OnModelCreating does not run for each new instance.
 */
using eForms.Model.Master;
using Microsoft.EntityFrameworkCore;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// EF Core context for one tenant's eForms database. Every table is named after its entity
    /// class; keys are set here because few of them follow EF's naming convention.
    /// </summary>
    public partial class LocalDbContext : DbContext
    {
        /// <summary>
        /// Everything about the connection comes from options; the constructor adds nothing, so a
        /// context built from a different tenant's options targets that tenant with the same model.
        /// </summary>
        public LocalDbContext(DbContextOptions<LocalDbContext> options)
            : base(options)
        {
        }

        /// <summary>
        /// These properties are virtual, so a derived class or a test double can override them. An
        /// entity left out of this list is still queryable through Set&lt;T&gt;() as long as
        /// OnModelCreating registers it.
        /// </summary>
        public virtual DbSet<MstApplicationConfiguration> MstApplicationConfiguration { get; set; }
        public virtual DbSet<MstAuthorizedApps> MstAuthorizedApps { get; set; }
        public virtual DbSet<MstAzureConfiguration> MstAzureConfiguration { get; set; }
        public virtual DbSet<MstAzureServiceConfiguration> MstAzureServiceConfiguration { get; set; }
        public virtual DbSet<MstCompanyAndServiceCenterDetail> MstCompanyAndServiceCenterDetail { get; set; }
        public virtual DbSet<MstCountry> MstCountry { get; set; }
        public virtual DbSet<MstOTPUserDetails> MstOTPUserDetails { get; set; }
        public virtual DbSet<MstQuestion> MstQuestion { get; set; }
        public virtual DbSet<MstQuestionAnswerMapping> MstQuestionAnswerMapping { get; set; }
        public virtual DbSet<MstReportBannerConfiguration> MstReportBannerConfiguration { get; set; }
        public virtual DbSet<MstReportLayoutConfiguration> MstReportLayoutConfiguration { get; set; }
        public virtual DbSet<MstReportPanels> MstReportPanels { get; set; }
        public virtual DbSet<MstTemplateMaster> MstTemplateMaster { get; set; }
        public virtual DbSet<MstTemplateReport> MstTemplateReport { get; set; }
        public virtual DbSet<MstUser> MstUser { get; set; }
        public virtual DbSet<MstVendorMapping> MstVendorMapping { get; set; }
        public virtual DbSet<TrnNotifSetup> TrnNotifSetup { get; set; }
        public virtual DbSet<TrnNotifSetupAdvanced> TrnNotifSetupAdvanced { get; set; }
        public virtual DbSet<TrnNotifTemplateSetup> TrnNotifTemplateSetup { get; set; }
        public virtual DbSet<TrnOTPHistory> TrnOTPHistory { get; set; }
        public virtual DbSet<TrnSessionLog> TrnSessionLog { get; set; }
        public virtual DbSet<TrnUserToken> TrnUserToken { get; set; }

        /// <summary>
        /// Each HasKey names the column that Find uses, so the repository's Find(id) calls on
        /// MstUser, TrnNotifSetup and TrnNotifTemplateSetup rely on UserId, NotifSetupId and
        /// TemplateSetupId being keys here. Changing a key here changes what those lookups match.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // From here on, some entities, such as MstActivityTypes, MstModule,
            // MstNotifFunctionalPoint, MstNotifSendTo and MstNotifTemplateAttribute, have no DbSet
            // property. These lines are what put them in the model.
            modelBuilder.Entity<MstActivityTypes>().HasKey(e => e.ActivityTypeId);
            modelBuilder.Entity<MstApplicationConfiguration>().HasKey(e => e.ApplicationConfigurationId);
            modelBuilder.Entity<MstAzureConfiguration>().HasKey(e => e.AzureId);
            modelBuilder.Entity<MstAzureServiceConfiguration>().HasKey(e => e.ServiceId);
            modelBuilder.Entity<MstCSSIxberiaDistributor>().HasKey(e => e.IxberiaDistributorId);
            modelBuilder.Entity<MstCompanyAndServiceCenterDetail>().HasKey(e => e.CompanyAndServiceCenterDetailId);
            modelBuilder.Entity<MstCompanyConfiguration>().HasKey(e => e.CompanyId);
            modelBuilder.Entity<MstCountry>().HasKey(e => e.CountryId);
            modelBuilder.Entity<MstCulture>().HasKey(e => e.CultureId);
            modelBuilder.Entity<MstCustomError>().HasKey(e => e.ErrorId);
            modelBuilder.Entity<MstDRASAVELDetails>().HasKey(e => e.DRASAVELDetailId);
            modelBuilder.Entity<eForms.Data.Local.MstEmployeeImage>().HasKey(e => e.EmpImageId);
            modelBuilder.Entity<MstEnumData>().HasKey(e => e.EnumDataId);
            modelBuilder.Entity<MstFunctionalPointMapping>().HasKey(e => e.FunctionalPointMappingId);
            modelBuilder.Entity<MstMenu>().HasKey(e => e.MenuId);
            modelBuilder.Entity<MstModule>().HasKey(e => e.ModuleId);
            modelBuilder.Entity<MstNotifFunctionalPoint>().HasKey(e => e.FunctionalPointId);
            modelBuilder.Entity<MstNotifSendTo>().HasKey(e => e.SendToId);
            modelBuilder.Entity<MstNotifTemplateAttribute>().HasKey(e => e.TemplateAttributeId);
            modelBuilder.Entity<MstNotificationTemplate>().HasKey(e => e.NotificationTemplateId);
            modelBuilder.Entity<MstOTPUserDetails>().HasKey(e => e.OTPUserDetailId);
            modelBuilder.Entity<MstQuestion>().HasKey(e => e.QuestionId);
            modelBuilder.Entity<MstQuestionAnswerMapping>().HasKey(e => e.AnswerId);
            modelBuilder.Entity<MstQuestionCategory>().HasKey(e => e.QuestionCategoryId);
            modelBuilder.Entity<MstReportBannerConfiguration>().HasKey(e => e.ReportBannerConfigId);
            modelBuilder.Entity<MstReportLayout>().HasKey(e => e.ReportLayoutId);
            modelBuilder.Entity<MstReportLayoutConfiguration>().HasKey(e => e.ReportConfigurationId);
            modelBuilder.Entity<MstReportPanels>().HasKey(e => e.ReportPanelId);
            modelBuilder.Entity<MstRole>().HasKey(e => e.RoleId);
            modelBuilder.Entity<MstRoleAuthorization>().HasKey(e => e.RoleAuthorizationId);
            modelBuilder.Entity<MstRoleMenu>().HasKey(e => e.RoleMenuId);
            modelBuilder.Entity<MstSearchField>().HasKey(e => e.SearchId);
            modelBuilder.Entity<MstTemplateActivityMappings>().HasKey(e => e.MappingId);
            modelBuilder.Entity<MstTemplateMaster>().HasKey(e => e.TemplateId);
            modelBuilder.Entity<MstTemplateReport>().HasKey(e => e.TemplateReportId);
            modelBuilder.Entity<MstUser>().HasKey(e => e.UserId);
            modelBuilder.Entity<MstVendorMapping>().HasKey(e => e.VendorMappingId);
            modelBuilder.Entity<TrnExceptionHandling>().HasKey(e => e.ExceptionHandlingId);
            modelBuilder.Entity<TrnFileUploadDetails>().HasKey(e => e.FileId);
            modelBuilder.Entity<TrnNotifSetup>().HasKey(e => e.NotifSetupId);
            modelBuilder.Entity<TrnNotifSetupAdvanced>().HasKey(e => e.NotifSetupAdvId);
            modelBuilder.Entity<TrnNotifTemplateSetup>().HasKey(e => e.TemplateSetupId);
            modelBuilder.Entity<TrnSessionLog>().HasKey(e => e.LogId);
            modelBuilder.Entity<TrnUserToken>().HasKey(e => e.UserTokenId);
            // No key is set for TrnOTPHistory, so its key has to come from EF's naming convention
            // or from attributes on the class; if neither gives one, building the model throws.
            modelBuilder.Entity<TrnOTPHistory>();
            // Being keyless, RoleDependentValues can be queried but not tracked, so it cannot be
            // found by id, inserted, updated or deleted through this context. Its table name
            // differs from the class name, so ToTable is required here.
            modelBuilder.Entity<RoleDependentValues>().HasNoKey().ToTable("MstRoleDependentValues");
        }
    }
}
