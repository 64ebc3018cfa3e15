/*
 * Queries a remote service for one equipment unit's transaction details and for a business
 * partner's rental order history. Each method appends a Method and Company query string to the
 * given base URL. It serializes a request holding one filter entry to XML with RestClientPublic,
 * sends it and deserializes the XML reply. A reply that is empty or has an error or exception tag
 * is not deserialized; the method instead returns a response flagged isError with the reply's
 * message, or "failed". The methods share no state, and exceptions from building, sending or
 * parsing reach the caller.
 */
using eForms.Common;
using eForms.Model.Equipment;
using eForms.Model.FormEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace eForms.BDE
{
    /// <summary>
    /// Holds no fields, so each call builds its own request and both methods can be called in any
    /// order.
    /// </summary>
    public class EquipmentTransaction
    {
        public getEquipmentTransactionDetailsResponse GetEquipmentTransactionDetails(string company, string bdeUrl, string unitNo)
        {
            getEquipmentTransactionDetailsResponse ret = null;
            try
            {
                string response = "";
                // With company "100" the query string is
                // "?Method=INSPEquipmentTransaction&Company=100"; the company is also sent in the
                // request body.
                string requestURL = bdeUrl + "?Method=INSPEquipmentTransaction&"
                + "Company=" + company;

                var request = new GetEquipmentTransactionDetailsRequest
                {
                    INSPEquipmentTransaction = new List<INSPEquipmentTransaction>()
                };

                request.INSPEquipmentTransaction.Add(new INSPEquipmentTransaction
                {
                    Company = company,
                    EquipmentNumber = unitNo
                });
                
                string requestXML = RestClientPublic.ToXML(request);
                response = RestClientPublic.MakeRequest(string.Empty, requestXML, requestURL, false);

                // The tag test is case-insensitive, so "<ERROR>" also routes to the error branch.
                if (!string.IsNullOrEmpty(response) && !(response.ToLower().Contains("<error>")) && !(response.ToLower().Contains("<exception>")))
                {
                    ret = new getEquipmentTransactionDetailsResponse();
                    // XMLToObject's return value replaces the empty instance passed in, so ret is
                    // whatever the deserializer produced.
                    ret = (getEquipmentTransactionDetailsResponse)RestClientPublic.XMLToObject(response, ret);
                    XDocument xml = XDocument.Parse(response);
                    var nodes = xml.Descendants("getEquipmentTransactionDetailsResponse").Descendants("INSPEquipmentTransaction");

                    // Matches alternate: the first, third, fifth node fill entries 0, 1, 2 of the
                    // deserialized list, and each node in between only advances cnt. With four
                    // nodes, entries 0 and 1 are overwritten.
                    int flag = 0;
                    int cnt = 0;
                    foreach (XElement node in nodes)
                    {
                        if (flag == 0)
                        {
                            // Each of these child elements must exist and the list must already
                            // hold entry cnt; otherwise the exception propagates through the
                            // rethrow below.
                            ret.INSPEquipmentTransaction[cnt].EquipmentTransaction = node.Element("EquipmentTransaction").Value;
                            ret.INSPEquipmentTransaction[cnt].ShipFromAddress = node.Element("ShipFromAddress").Value;
                            ret.INSPEquipmentTransaction[cnt].ShipToAddress = node.Element("ShipToAddress").Value;
                            ret.INSPEquipmentTransaction[cnt].LocationAddress = node.Element("LocationAddress").Value;
                            ret.INSPEquipmentTransaction[cnt].EquipmentLineStatus = node.Element("EquipmentLineStatus").Value;
                            ret.INSPEquipmentTransaction[cnt].Customer = node.Element("Customer").Value;                            
                            ret.INSPEquipmentTransaction[cnt].Response = node.Element("Response").Value;                            

                            flag = 1;
                        }
                        else 
                        {
                            flag = 0;
                            cnt++;
                        }


                    }
                }
                else
                {
                    ret = new getEquipmentTransactionDetailsResponse
                    {
                        isError = true
                    };
                    // An empty response also ends up here; it is not parsed and gets "failed".
                    XDocument xml = string.IsNullOrEmpty(response) ? null : XDocument.Parse(response);
                    // The first Error or Exception element at any depth supplies the message.
                    ret.ErrorMessage = !response.Contains("<Error>") ? (response.Contains("<Exception>") ? xml.Descendants("Exception").First().Value : "failed") : xml.Descendants("Error").First().Value;
                }

                return ret;
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
            
        }

        /// <summary>
        /// Sends one filter for the order number and business partner, asking for the first page of
        /// up to 100 rows with empty date, sort and status.
        /// </summary>
        public GetRentalSalesOrderResponse GetRentalOrderHistory(string company, string bdeUrl, string unitNo, string orderNumber, string rentalPositionNo, string businessPartner)
        {
            GetRentalSalesOrderResponse ret = null;
            try
            {
                string response = "";
                string requestURL = bdeUrl + "?Method=ESAOrderHistory&"
                + "Company=" + company;

                var request = new GetRentalSalesOrderRequest();

                request.ESAOrderHistory = new List<ESAOrderHistory>();
                request.ESAOrderHistory.Add(new ESAOrderHistory
                {
                    company = company,
                    businessPartner=businessPartner,
                    orderNo = orderNumber,
                    orderDate = "",
                    pageStart = 1,
                    rowCount = 100,
                    sortBy = "",
                    sortDirection = "",
                    status = "",
                    totalRecords = 0
                });

                
                string requestXML = RestClientPublic.ToXML(request);
                response = RestClientPublic.MakeRequest(string.Empty, requestXML, requestURL, false);

                RentalInfoLists RentalInfoList = new RentalInfoLists();

                if (!string.IsNullOrEmpty(response) && !(response.ToLower().Contains("<error>")) && !(response.ToLower().Contains("<exception>")))
                {
                    ret = new GetRentalSalesOrderResponse();
                    // The deserialized response is returned as is; its contents are not checked
                    // further.
                    ret = (GetRentalSalesOrderResponse)RestClientPublic.XMLToObject(response, ret);

                    if (ret != null && ret.ESAOrderHistory != null && ret.ESAOrderHistory.rentalContract != null)
                    {
                    }
                }
                else
                {
                    ret = new GetRentalSalesOrderResponse
                    {
                        isError = true
                    };
                    XDocument xml = string.IsNullOrEmpty(response) ? null : XDocument.Parse(response);
                    // Unlike the equipment query, Single requires exactly one Error or Exception
                    // element, else InvalidOperationException propagates. Literal "<br/>" in the
                    // message becomes a newline padded with spaces.
                    ret.ErrorMessage = !response.Contains("<Error>") ? (response.Contains("<Exception>") ? xml.Descendants("Exception").Single().Value.Replace("<br/>", " \n ") : "failed") : xml.Descendants("Error").Single().Value.Replace("<br/>", " \n ");
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

    }
}
