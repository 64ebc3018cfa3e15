/*
 * Pairs a business partner id with a business partner name, both strings.
 */
namespace eForms.Model.FormEngine;

public class Customers
{
    public string BusinessPartnerID { get; set; }
    public string BusinessPartner { get; set; }
}
