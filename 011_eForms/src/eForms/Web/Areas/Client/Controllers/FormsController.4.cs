namespace eForms.Web.Areas.Client.Controllers
{
    public partial class FormsController
    {
    }
}
