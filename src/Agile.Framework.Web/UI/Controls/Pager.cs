/*
 * Renders a paging bar for ASP.NET Web Forms: a summary text, first and previous links, a sliding
 * window of numbered page links, next and last links, and a drop-down listing every page. Each
 * link and the drop-down post back to this control with the target page number as the argument.
 * RaisePostBackEvent parses that number and raises PageIndexChanged, so the page's handler must
 * store it in CurrentPageIndex and rebind its data. All settings live in ViewState so they survive
 * postbacks. PageCount is stored rather than computed on read, and only the Count and PageSize
 * setters refresh it.
 */
namespace Agile.Framework.Web.UI.Controls
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ToolboxData("<{0}:Pager runat=\"server\"></{0}:Pager>"), DefaultProperty("Text")]
    public class Pager : WebControl, IPostBackEventHandler
    {
        /// <summary>
        /// Total number of records being paged. Setting it recomputes PageCount as the ceiling of
        /// Count / PageSize; for example, 45 records at the default 20 per page gives 3 pages.
        /// </summary>
        [Localizable(true), Browsable(false), DefaultValue(0), Category("分页")]
        public int Count
        {
            get
            {
                if (this.ViewState["Count"] != null)
                {
                    return (int)this.ViewState["Count"];
                }
                return 0;
            }
            set
            {
                this.ViewState["Count"] = value;
                // This reads Count back after the store above, so the new value is used.
                // PageSize's setter does the same calculation, so Count and PageSize can be set in
                // either order.
                this.ViewState["PageCount"] = (int)Math.Ceiling((double)this.Count / this.PageSize);
            }
        }

        /// <summary>
        /// One-based index of the page shown, defaulting to 1 when unset. The control never changes
        /// it itself and never clamps it to PageCount.
        /// </summary>
        [Localizable(true), DefaultValue(1), Browsable(false), Category("分页")]
        public int CurrentPageIndex
        {
            get
            {
                if (this.ViewState["CurrentPageIndex"] != null)
                {
                    return (int)this.ViewState["CurrentPageIndex"];
                }
                return 1;
            }
            set
            {
                this.ViewState["CurrentPageIndex"] = value;
            }
        }

        [Browsable(true), DefaultValue("首页"), Category("分页"), Localizable(true)]
        public string FirstPageText
        {
            get
            {
                if (this.ViewState["FirstPageText"] != null)
                {
                    return this.ViewState["FirstPageText"].ToString();
                }
                return "首页";
            }
            set
            {
                this.ViewState["FirstPageText"] = value;
            }
        }

        /// <summary>
        /// Rendering hides the first and previous links when this is true.
        /// </summary>
        [Category("分页"), Localizable(true), DefaultValue(true), Browsable(false)]
        public bool IsFirstPage
        {
            get
            {
                return (this.CurrentPageIndex == 1);
            }
        }

        /// <summary>
        /// Compares against the stored PageCount, so it is only accurate after Count or PageSize
        /// has been set. Rendering hides the next and last links when it is true.
        /// </summary>
        [Browsable(false), Category("分页"), DefaultValue(false), Localizable(true)]
        public bool IsLastPage
        {
            get
            {
                return (this.CurrentPageIndex == this.PageCount);
            }
        }

        [Category("分页"), Browsable(true), DefaultValue("末页"), Localizable(true)]
        public string LastPageText
        {
            get
            {
                if (this.ViewState["LastPageText"] != null)
                {
                    return this.ViewState["LastPageText"].ToString();
                }
                return "末页";
            }
            set
            {
                this.ViewState["LastPageText"] = value;
            }
        }

        /// <summary>
        /// Largest number of numbered links shown at once. When CurrentPageIndex reaches this
        /// value, the window arithmetic in RenderContents switches to steps of NavigationCount - 2.
        /// </summary>
        [DefaultValue(10), Browsable(true), Category("分页"), Localizable(true)]
        public int NavigationCount
        {
            get
            {
                if (this.ViewState["NavigationCount"] != null)
                {
                    return (int)this.ViewState["NavigationCount"];
                }
                return 10;
            }
            set
            {
                this.ViewState["NavigationCount"] = value;
            }
        }

        [Category("分页"), Browsable(true), DefaultValue("下一页"), Localizable(true)]
        public string NextPageText
        {
            get
            {
                if (this.ViewState["NextPageText"] != null)
                {
                    return this.ViewState["NextPageText"].ToString();
                }
                return "下一页";
            }
            set
            {
                this.ViewState["NextPageText"] = value;
            }
        }

        /// <summary>
        /// Read-only and defaults to 0. While it stays 0, RenderContents writes no table.
        /// </summary>
        [Category("分页"), DefaultValue(0), Localizable(true), Browsable(false)]
        public int PageCount
        {
            get
            {
                if (this.ViewState["PageCount"] != null)
                {
                    return (int)this.ViewState["PageCount"];
                }
                return 0;
            }
        }

        [Browsable(true), DefaultValue(20), Category("分页"), Localizable(true)]
        public int PageSize
        {
            get
            {
                if (this.ViewState["PageSize"] != null)
                {
                    return (int)this.ViewState["PageSize"];
                }
                return 20;
            }
            set
            {
                this.ViewState["PageSize"] = value;
                this.ViewState["PageCount"] = (int)Math.Ceiling((double)this.Count / this.PageSize);
            }
        }

        [Category("分页"), DefaultValue("上一页"), Localizable(true), Browsable(true)]
        public string PrevPageText
        {
            get
            {
                if (this.ViewState["PrevPageText"] != null)
                {
                    return this.ViewState["PrevPageText"].ToString();
                }
                return "上一页";
            }
            set
            {
                this.ViewState["PrevPageText"] = value;
            }
        }

        /// <summary>
        /// Placeholders are replaced on every read, both in a custom template and in the default
        /// one. The output therefore reflects the current state at render time; for example, page 2
        /// with 45 records at 20 per page fills in 2, 3, 20 and 45.
        /// </summary>
        [Localizable(true), DefaultValue("【第 {CurrentPageIndex} 页，共 {PageCount} 页，每页 {PageSize} 条记录，共 {Count} 条记录】"), Category("分页"), Browsable(true)]
        public string Text
        {
            get
            {
                if (this.ViewState["Text"] != null)
                {
                    return this.ViewState["Text"].ToString().Replace("{CurrentPageIndex}", this.CurrentPageIndex.ToString()).Replace("{PageCount}", this.PageCount.ToString()).Replace("{PageSize}", this.PageSize.ToString()).Replace("{Count}", this.Count.ToString());
                }
                return "【第 {CurrentPageIndex} 页，共 {PageCount} 页，每页 {PageSize} 条记录，共 {Count} 条记录】".Replace("{CurrentPageIndex}", this.CurrentPageIndex.ToString()).Replace("{PageCount}", this.PageCount.ToString()).Replace("{PageSize}", this.PageSize.ToString()).Replace("{Count}", this.Count.ToString());
            }
            set
            {
                this.ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Handlers are kept in the control's shared Events list under the static pageIndexChanged
        /// key, not in a per-instance delegate field.
        /// </summary>
        public event CommandEventHandler PageIndexChanged
        {
            add
            {
                base.Events.AddHandler(pageIndexChanged, value);
            }
            remove
            {
                base.Events.RemoveHandler(pageIndexChanged, value);
            }
        }

        /// <summary>
        /// Looks up the handler under the same key that the event accessors use, and does nothing
        /// if no handler is attached.
        /// </summary>
        protected virtual void OnPageIndexChanged(CommandEventArgs e)
        {
            CommandEventHandler handler = base.Events[pageIndexChanged] as CommandEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Receives the page number string from a link or from the drop-down. int.Parse throws if
        /// the argument is not numeric. CommandName carries UniqueID and CommandArgument carries
        /// the parsed page number.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            this.OnPageIndexChanged(new CommandEventArgs(this.UniqueID, int.Parse(eventArgument)));
        }

        /// <summary>
        /// Builds the whole table in a StringBuilder and writes it to the output in a single call.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            StringBuilder builder = new StringBuilder();
            int start = 0;
            // The table appears only when there is more than one page of records. With 20 records
            // at 20 per page, PageSize is not less than Count, so nothing is drawn.
            if ((this.PageCount > 0) && (this.PageSize < this.Count))
            {
                int i;
                builder.Append("<table>");
                builder.Append("<tr>");
                builder.AppendFormat("<td align=\"left\">{0}</td>", this.Text);
                if (!this.IsFirstPage)
                {
                    // Each link is a client postback hyperlink aimed at this control, with the
                    // page number as the argument. This one jumps to page 1.
                    builder.AppendFormat("<td><a href=\"{0}\">{1}</a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, "1"), this.FirstPageText);
                    builder.AppendFormat("<td><a href=\"{0}\">{1}</a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, (this.CurrentPageIndex - 1).ToString()), this.PrevPageText);
                }
                // Early pages show a fixed window starting at 1, ending at NavigationCount or
                // PageCount, whichever is smaller.
                if (this.CurrentPageIndex < this.NavigationCount)
                {
                    for (i = 1; i <= ((this.NavigationCount <= this.PageCount) ? this.NavigationCount : this.PageCount); i++)
                    {
                        if (i == this.CurrentPageIndex)
                        {
                            builder.AppendFormat("<td><a href=\"{0}\"><b>{1}</b></a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()), i);
                        }
                        else
                        {
                            builder.AppendFormat("<td><a href=\"{0}\">{1}</a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()), i);
                        }
                    }
                }
                else
                {
                    // Windows move in steps of NavigationCount - 2, so neighbouring windows share
                    // two pages. With NavigationCount 10, current pages 10 through 17 give start
                    // 8, which shows pages 9 to 18. Current page 18 gives (8 / 8 + 1) * 8 = 16,
                    // which shows pages 17 to 26.
                    start = ((this.CurrentPageIndex - this.NavigationCount) / (this.NavigationCount - 2) + 1) * (this.NavigationCount - 2);
                    // The upper bound is capped at PageCount, so the last window can be shorter
                    // than NavigationCount.
                    for (i = start + 1; i <= ((((start + this.NavigationCount) <= this.PageCount) ? (start + this.NavigationCount) : this.PageCount)); i++)
                    {
                        if (i == this.CurrentPageIndex)
                        {
                            builder.AppendFormat("<td><a href=\"{0}\"><b>{1}</b></a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()), i);
                        }
                        else
                        {
                            builder.AppendFormat("<td><a href=\"{0}\">{1}</a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()), i);
                        }
                    }
                }
                if (!this.IsLastPage)
                {
                    // Next targets CurrentPageIndex + 1, and Last targets PageCount.
                    builder.AppendFormat("<td><a href=\"{0}\">{1}</a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, (this.CurrentPageIndex + 1).ToString()), this.NextPageText);
                    builder.AppendFormat("<td><a href=\"{0}\">{1}</a></td>", this.Page.ClientScript.GetPostBackClientHyperlink(this, this.PageCount.ToString()), this.LastPageText);
                }
                // The onchange handler calls __doPostBack directly with this control's UniqueID
                // and the selected value. This matches the argument format of the links, so
                // RaisePostBackEvent handles both sources alike.
                builder.AppendFormat("<td><select id=\"{1}\" onchange=\"__doPostBack('{0}', document.getElementById('{1}').value);\">", this.UniqueID, this.ClientID + "_Pages");
                // Writes one option per page, marking the current page as selected, so the list
                // grows with PageCount.
                for (i = 1; i <= this.PageCount; i++)
                {
                    if (i == this.CurrentPageIndex)
                    {
                        builder.AppendFormat("<option selected=\"selected\" value=\"{0}\">{0}</option>", i);
                    }
                    else
                    {
                        builder.AppendFormat("<option value=\"{0}\">{0}</option>", i);
                    }
                }
                builder.Append("</select></td>");
                builder.Append("</tr>");
                builder.Append("</table>");
                output.Write(builder.ToString());
            }
            // Runs whether or not the table was written, and renders any child controls after it.
            base.RenderContents(output);
        }

        /// <summary>
        /// Identity key for the PageIndexChanged handlers. It is static, so every Pager instance
        /// uses the same key in its own Events list.
        /// </summary>
        private static readonly object pageIndexChanged = new object();
    }
}
