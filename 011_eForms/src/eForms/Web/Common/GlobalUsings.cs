// Files that import both eForms.Common (002's RestClient, for partner systems) and eForms.Web.Common
// mean the web's RestClient, which calls the eForms Web API.
global using RestClient = eForms.Web.Common.RestClient;
