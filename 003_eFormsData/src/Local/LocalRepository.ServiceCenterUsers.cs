/*
 * Lists the active, non-deleted users assigned to a company, or to one service center in it, for a
 * tenant. Each user comes with all of their company and service-center mappings. The single method
 * first sets the tenant context, then runs one of two Entity Framework Core queries over the user
 * and assignment tables and returns the results as a list.
 */
using eForms.Data.Local.Models;
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace eForms.Data.Local
{
    public partial class LocalRepository
    {
      
        /// <summary>
        /// The branch depends only on whether serviceCenter is null; an empty string takes the
        /// service-center branch. Both branches join users to assignment rows and keep rows where
        /// the assignment is not deleted and the user is active and not deleted. The company-wide
        /// branch applies Distinct to the users, fills Company from the parameter and leaves
        /// ServiceCenter null. In both branches, MappedDetails is a subquery over every assignment
        /// row of the user, with no company or IsDelete filter. For example, a user with rows
        /// (C1,S1), (C1,S2) and (C2,S3), queried with company C1 and no service center, appears
        /// once with three mappings. With service center S2, the user appears once with Company C1,
        /// ServiceCenter S2 and the same three mappings. If nothing matches, the result is an empty
        /// list.
        /// </summary>
        public List<EmployeeSCDetails> GetAllUsersForCompSC(string company, string? serviceCenter, string tenantCode)
        {
            // This runs before _context is first used, so both queries go through whatever context
            // it selects for tenantCode.
            SetContext(tenantCode);

            //if serviceCenter is null fetch emps of defined Company else fetch emps of Company and SC
            if (serviceCenter == null)
                return _context.MstUser
                    .Join(_context.MstCompanyAndServiceCenterDetail,
                            U => U.UserId,
                            CSC => CSC.UserId,
                            (U, CSC) => new
                            {
                                User = U,
                                CompSC = CSC
                            })
                        .Where(a => a.CompSC.Company == company && a.CompSC.IsDelete == false && a.User.IsDelete == false && a.User.IsActive == true)
                        .Select(a => a.User) // Select User entities after applying all conditions
                        .Distinct()
                        .Select(a => new EmployeeSCDetails
                        {
                            EmployeeCode = a.EmployeeCode,
                            EmailId = a.Email,
                            UserId = a.UserId,
                            UserName = a.UserName,
                            Company = company,
                            ServiceCenter = null,
                            MappedDetails = _context.MstCompanyAndServiceCenterDetail
                                .Where(sc => sc.UserId == a.UserId)
                                .Select(sc => new ServiceCenter
                                {
                                    Company = sc.Company,
                                    DefaultCompany = sc.DefaultCompany,
                                    ServCntr = sc.ServiceCenter,
                                    DefaultServiceCenter = sc.DefaultServiceCenter
                                })
                                .ToList()
                        })
                        .ToList();

            // Unlike the company-wide branch, this one has no Distinct, so duplicate assignment rows
            // for the same company and service center give duplicate users.
            return _context.MstUser
                    .Join(_context.MstCompanyAndServiceCenterDetail,
                            U => U.UserId,
                            CSC => CSC.UserId,
                            (U, CSC) => new
                            {
                                User = U,
                                CompSC = CSC
                            })
                        .Where(a => a.CompSC.Company == company && a.CompSC.ServiceCenter == serviceCenter&& a.CompSC.IsDelete == false && a.User.IsDelete == false && a.User.IsActive ==true)
                        .Select(a => new EmployeeSCDetails
                        {
                            EmployeeCode = a.User.EmployeeCode,
                            EmailId = a.User.Email,
                            UserId = a.User.UserId,
                            UserName = a.User.UserName,
                            Company = a.CompSC.Company,
                            ServiceCenter = a.CompSC.ServiceCenter,
                            MappedDetails = _context.MstCompanyAndServiceCenterDetail
                                .Where(sc => sc.UserId == a.User.UserId)
                                .Select(sc => new ServiceCenter
                                {
                                    Company = sc.Company,
                                    DefaultCompany = sc.DefaultCompany,
                                    ServCntr = sc.ServiceCenter,
                                    DefaultServiceCenter = sc.DefaultServiceCenter
                                })
                                .ToList()
                        })
                        .ToList();
        }
    }
}
