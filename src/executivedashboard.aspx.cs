/*
 * Sets up the executive dashboard on each load from one of two sources: four query parameters read
 * through URLMessage, or an existing forms-authentication ticket. When all four parameters are
 * present, it issues a new ticket, copies the values into hidden fields on the master page and
 * sets the business-layer connection string. On later requests the same four values are read back
 * from that ticket's user data. With neither source, or on any exception, the user is redirected
 * to ExecutiveLogin.aspx.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessLogicLayer;
using System.Data.SqlClient;

public partial class ExecutiveDashboard : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            URLMessage objUrlMsg = new URLMessage();
            // All four values must be non-empty; if any one is missing, control falls through to
            // the ticket branch.
            if (objUrlMsg.GetParam("ExecutiveUserName", "") != ""
             && objUrlMsg.GetParam("ExecutiveUserID", "") != ""
             && objUrlMsg.GetParam("TokenRights", "") != ""
             && objUrlMsg.GetParam("AppMode", "") != "")

            {
                string TokenTime = ConfigurationManager.AppSettings["TokenEndTime"].ToString();

                // An empty setting gives 20 minutes; a missing or non-numeric setting throws and
                // ends in the login redirect.
                int TokenEndTime = TokenTime == "" ? 20 : Convert.ToInt32(TokenTime);
                // The whole query string is stored as user data so the ticket branch can parse the
                // same parameters later; the ticket is not persistent and expires TokenEndTime
                // minutes after now.
                FormsAuthenticationTicket tkt = new FormsAuthenticationTicket(1,
                            objUrlMsg.GetParam("ExecutiveUserName", ""),
                           DateTime.Now,
                           DateTime.Now.AddMinutes(TokenEndTime),
                           false,
                           Request.QueryString.ToString(),
                          FormsAuthentication.FormsCookiePath);

                //encrypt the ticket and add it to a cookie
                Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName,
                                FormsAuthentication.Encrypt(tkt))
                );
                // If any of these controls is missing from the master page, setting its Value
                // throws and the catch redirects to login.
                HiddenField hdfExecutive_id = (HiddenField)this.Page.Master.FindControl("hdfExecutive_id");
                HiddenField HidToken = (HiddenField)this.Page.Master.FindControl("TokenRights");
                HiddenField hdfAppMode = (HiddenField)this.Page.Master.FindControl("hdfAppMode");
                HiddenField hdfUserName = (HiddenField)this.Page.Master.FindControl("hdfUserName");

                hdfExecutive_id.Value = objUrlMsg.GetParam("ExecutiveUserID", "");
                HidToken.Value = objUrlMsg.GetParam("TokenRights", "");
                hdfAppMode.Value = objUrlMsg.GetParam("AppMode", "");
                hdfUserName.Value = objUrlMsg.GetParam("ExecutiveUserName", "");

                // The connection string is set only here, not when the ticket branch is taken.
                DBConnectionBL.SetConnectionString = ConfigurationManager.ConnectionStrings["PeltabexSupportString"].ConnectionString;
            }
            else if (Context.User.Identity.IsAuthenticated)
            {
                FormsIdentity id = (FormsIdentity)User.Identity;
                FormsAuthenticationTicket tkt = id.Ticket;

                // Rebuilds the parameter reader from the query string saved in the ticket.
                objUrlMsg = new URLMessage(tkt.UserData);
                HiddenField hdfExecutive_id = (HiddenField)this.Page.Master.FindControl("hdfExecutive_id");
                HiddenField HidToken = (HiddenField)this.Page.Master.FindControl("TokenRights");
                HiddenField hdfAppMode = (HiddenField)this.Page.Master.FindControl("hdfAppMode");
                HiddenField hdfUserName = (HiddenField)this.Page.Master.FindControl("hdfUserName");

                hdfUserName.Value = objUrlMsg.GetParam("ExecutiveUserName", "");
                hdfExecutive_id.Value = objUrlMsg.GetParam("ExecutiveUserID", "");
                HidToken.Value = objUrlMsg.GetParam("TokenRights", "");
                hdfAppMode.Value = objUrlMsg.GetParam("AppMode", "");
            }
            else
            {
                // Passing false lets the rest of the page lifecycle run instead of ending the
                // response.
                HttpContext.Current.Response.Redirect("ExecutiveLogin.aspx", false);
            }
        }
        catch (Exception)
        {
            HttpContext.Current.Response.Redirect("ExecutiveLogin.aspx", false);
        }
    }

}
