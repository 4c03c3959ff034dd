using System.Reflection;
using System.Web.UI;

[assembly: AssemblyTitle("Telerik.Cms.Web.UI")]
[assembly: AssemblyVersion("1.0.0.0")]

[assembly: WebResource("Telerik.Cms.Web.UI.Resources.common.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.Dialog.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.fadeFromYellow.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.monitorChanges.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.TelerikCmsWebUI.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.jquery_1_3_1_min.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.prototype_1_6_0_3.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.mootools_1_2_1_core_yc.js", "text/javascript")]
[assembly: WebResource("Telerik.Cms.Web.UI.Resources.Images.Help.gif", "image/gif")]
