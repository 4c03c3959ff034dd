namespace Telerik.Framework.Web
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Resources;
    using System.Web;
    using System.Web.Compilation;
    using System.Web.Hosting;
    using System.Web.UI;
    using Telerik.Cms.Web.UI;
    using Resources = Telerik.Cms.Web.UI.Resources;
    using R = Telerik.Cms.Web.UI.Resources;
    using System.Collections.Specialized;
    using System.Collections;
    using System.Text;

    using Telerik.Cms.Web.UI.Templates;
    using Telerik.Cms;
    using Telerik.Web;
    using RootBuilder = Telerik.Cms.Web.UI.Templates.RootBuilder;

    /// <summary>
    /// Control Utilities such as template retrieval.
    /// </summary>
    public static class ControlUtils
    {
        #region Methods



        /// <summary>
        /// Templates the specified virtual path.
        /// </summary>
        /// <typeparam name="defaultTemplate">The type of the template.</typeparam>
        /// <param name="virtualPath">The virtual path.</param>
        public static ITemplate GetTemplate<defaultTemplate>(string virtualPath)
            where defaultTemplate : ITemplate, new()
        {
            // Without a virtual path, the default template type's full name is the cache key.
            // Remark: The HostELement cache does not allow us to have a name like: typeof(template).Name
            string cacheKey = String.IsNullOrEmpty(virtualPath) ? typeof(defaultTemplate).FullName : virtualPath;

            // The cache is shared application-wide, so one template instance is reused by every
            // request that asks for this key.
            ITemplate itemplate = (ITemplate)HostingEnvironment.Cache[cacheKey];

            // A cache miss can be filled by several requests at once. The last write wins, and
            // each caller still gets a usable template.
            if (itemplate == null)
            {
                // check if the file exist if yes wrap it in virtualpathTemplate and return it.
                if (!string.IsNullOrEmpty(virtualPath) && HostingEnvironment.VirtualPathProvider.FileExists(virtualPath))
                {
                    // The file is only checked for existence on a cache miss. A later deletion is
                    // not detected until the cache entry is evicted.
                    itemplate = new VirtualPathTemplate(virtualPath);
                    HostingEnvironment.Cache[cacheKey] = itemplate;
                }
                else // take the default template and return it.
                {
                    itemplate = new defaultTemplate();
                    HostingEnvironment.Cache[cacheKey] = itemplate;
                }
            }

            return itemplate;
        }


        /// <summary>
        /// It tries to create a generic container that datasource controls can use. If both the virtualpath and the template are empty then nothing will be created.
        /// </summary>
        /// <param name="virtualPath">The virtual path.</param>
        /// <param name="resourceFileName">Name of the resource file.</param>
        /// <returns></returns>
        public static ITemplate GetTemplate(string virtualPath, string resourceFileName, Type assemblyInfo)
        {
            return ControlUtils.GetTemplate(virtualPath, resourceFileName, assemblyInfo, null);
        }

        /// <summary>
        /// Gets the template based on the template settings from the config.
        /// </summary>
        /// <param name="virtualPath">The virtual path.</param>
        /// <param name="resourceFileName">Name of the resource file.</param>
        /// <param name="assemblyInfo">The assembly info.</param>
        /// <param name="localizationAssemblyInfo">The localization assembly info.</param>
        /// <param name="templateMapType">The type that will be used in order to obtain the template from the config. Leave this null in order to use the non-config way of obtaining the template.</param>
        /// <param name="additionalTemplateKey">The additional template from the config which takes precedence over all other templates form the config for the specified template map type.</param>
        public static ITemplate GetTemplate(string virtualPath, string resourceFileName, Type assemblyInfo, Type localizationAssemblyInfo, Type templateMapType, string additionalTemplateKey)
        {
            // With no virtual path, the template path comes from the config view map entry for
            // templateMapType. An additional template takes precedence over the view's layout
            // template.
            string templatePath;

            if (string.IsNullOrEmpty(virtualPath))
            {
                ViewModeControlSettings vm;
                // A null templateMapType skips the config, as Dictionary TryGetValue throws for a
                // null key.
                if (templateMapType != null && config.ViewMap.TryGetValue(templateMapType, out vm))
                {
                    if (!string.IsNullOrEmpty(additionalTemplateKey))
                    {
                        // see if the additionalTemplateKey is pipe-separated (logically means the template supports combined views)
                        string firstViewKey = string.Empty;
                        const char separator = '|';
                        // For example, the key "list|detail" is first looked up whole. If that
                        // fails, "list" is tried, and after that the view's own LayoutTemplatePath
                        // is used.
                        int separatorIndex = additionalTemplateKey.IndexOf(separator);

                        // firstViewKey contains the string before the separator, if there is a separator in the whole string, otherwise holds an empty string
                        if (separatorIndex > -1)
                        {
                            firstViewKey = additionalTemplateKey.Substring(0, separatorIndex);
                        }

                        // additionalTemplateKey holds the whole string
                        // firstViewKey holds a part of the string before the separator
                        AdditionalTemplateElement viewAdditionalTemplate;
                        if (vm.AdditionalTemplates.TryGetValue(additionalTemplateKey, out viewAdditionalTemplate))
                        {
                            templatePath = viewAdditionalTemplate.LayoutTemplatePath;
                        }
                        else if (!string.IsNullOrEmpty(firstViewKey) && vm.AdditionalTemplates.TryGetValue(firstViewKey, out viewAdditionalTemplate))
                        {
                            templatePath = viewAdditionalTemplate.LayoutTemplatePath;
                        }
                        else
                        {
                            templatePath = vm.LayoutTemplatePath;
                        }
                    }
                    else
                    {
                        templatePath = vm.LayoutTemplatePath;
                    }
                }
                else
                {
                    // No map type, or no config entry for the type, falls back to the resource-based
                    // template path below.
                    templatePath = string.Empty;
                }
            }
            else
            {
                templatePath = virtualPath;
            }

            // An empty templatePath means the resource file name decides the template.
            return GetTemplate(templatePath, resourceFileName, assemblyInfo, localizationAssemblyInfo);
        }
        /// <summary>
        /// Gets the template. We use either the virtual path or the Resource, but there is no mixed method.
        /// </summary>
        /// <param name="virtualPath">The virtual path.</param>
        /// <param name="resourceFileName">Name of the resource file.</param>
        /// <param name="assemblyInfo">A type from the assembly, containing the resource (normal resource or embeded resource)</param>
        /// <param name="localizationAssemblyInfo">The localization assembly info.</param>
        public static ITemplate GetTemplate(string virtualPath, string resourceFileName, Type assemblyInfo, Type localizationAssemblyInfo)
        {
            // we use the resource if the virtual path is empty. 
            // Remark: The HostELement cache does not allow us to have a name like: typeof(template).Name
            string cacheKey = String.IsNullOrEmpty(virtualPath) ? resourceFileName + ", " + assemblyInfo.Assembly.FullName : virtualPath;

            // Resource templates are keyed by file name plus the full assembly name, so resources
            // with the same name in different assemblies do not collide. File templates are keyed
            // by their virtual path.
            ITemplate itemplate = (ITemplate)HostingEnvironment.Cache[cacheKey];

            if (itemplate == null)
            {

                string tempalteDeclaration;

                // check if the file exist if yes wrap it in virtualpathTemplate and return it.
                if (!string.IsNullOrEmpty(virtualPath))
                {
                    // Unlike the generic overload, a missing explicit file throws here instead of
                    // falling back to the resource.
                    if (!HostingEnvironment.VirtualPathProvider.FileExists(virtualPath))
                        throw new ArgumentException(string.Format("Cannot find template \"{0}\".", virtualPath));

                    // control ascx virtual path
                    if (virtualPath.EndsWith(".ascx"))
                    {
                        itemplate = new VirtualPathTemplate(virtualPath);
                        HostingEnvironment.Cache[cacheKey] = itemplate;

                        return itemplate;
                    }

                    // the template is not an ascx, mean a .htm file. We load it and read its datas
                    using (StreamReader reader = System.IO.File.OpenText(HttpContext.Current.Server.MapPath(virtualPath)))
                    {
                        tempalteDeclaration = reader.ReadToEnd();
                    }
                }
                // no virtual path specified, get it from the resx
                else if (!string.IsNullOrEmpty(resourceFileName))
                {
                    tempalteDeclaration = GetTemplateDeclarationFromResource(resourceFileName, assemblyInfo);
                }
                else
                {
                    // Having neither a path nor a resource name means there is no template. That
                    // result is not cached.
                    return null;
                }

                // we can not get a valid template, throw exception
                if (string.IsNullOrEmpty(tempalteDeclaration))
                {
                    string filePath = string.IsNullOrEmpty(virtualPath) ? resourceFileName : virtualPath;
                    // A file template may come without assemblyInfo; the message then names no
                    // assembly.
                    throw new ArgumentException(string.Format(Resources.Messages.InvalidResourceNameOrEmtyTemplate, filePath, assemblyInfo?.Assembly.FullName));
                }

                if (localizationAssemblyInfo == null)
                {
                    itemplate = new StringTemplate(tempalteDeclaration, resourceFileName);
                }
                else
                {
                    // The resource manager lets the parsed declaration resolve localized strings
                    // from the given assembly's Messages resources.
                    itemplate = new StringTemplate(tempalteDeclaration, ControlUtils.GetResourceManager(localizationAssemblyInfo), resourceFileName);
                }
                // Only successfully built templates reach the cache, because failures throw before
                // this point.
                HostingEnvironment.Cache[cacheKey] = itemplate;
            }

            return itemplate;
        }


        /// <summary>
        /// Creates the URL command.
        /// </summary>
        /// <remarks>
        /// If route is not specified in the incoming url it is removed from the url.
        /// If route is specified, it is used as command route.
        /// </remarks>
        /// <param name="route">The route.</param>
        public static string CreateUrlCommand(IList<string> route)
        {
            return ControlUtils.CreateUrlCommand(route, null, null, null, null);
        }

        /// <summary>
        /// Creates the URL command.
        /// </summary>
        /// <remarks>
        /// If route is not specified in the incoming url it is removed from the url.
        /// If route is specified, it is used as command route.
        /// </remarks>
        /// <param name="route">The route.</param>
        /// <param name="paramKey">The param key.</param>
        /// <param name="paramValue">The param value.</param>
        public static string CreateUrlCommand(IList<string> route, string paramKey, string paramValue)
        {
            return ControlUtils.CreateUrlCommand(route, paramKey, paramValue, null, null);
        }

        /// <summary>
        /// Creates the URL command.
        /// </summary>
        /// <remarks>
        /// If route is not specified in the incoming url it is removed from the url.
        /// If route is specified, it is used as command route.
        /// </remarks>
        /// <param name="route">The route.</param>
        /// <param name="paramKey">The param key.</param>
        /// <param name="paramValue">The param value.</param>
        /// <param name="parentIdKey">The parent id key.</param>
        /// <param name="parentIdValue">The parent id value.</param>
        public static string CreateUrlCommand(IList<string> route, string paramKey, string paramValue, string parentIdKey, string parentIdValue)
        {
            // get the request
            HttpRequest request = HttpContext.Current.Request;

            // if there is no request return empty string
            if (request == null)
                return string.Empty;

            // get string query parameters
            HttpUrlQuery query = new HttpUrlQuery(request.QueryString);

            // generate route string
            string routeString = GenerateRouteString(route);
            // An empty route removes any "route" parameter left over from the incoming query
            // string.
            if (!string.IsNullOrEmpty(routeString))
                query["route"] = routeString;
            else
                query.Remove("route");

            // add key/value
            if (!string.IsNullOrEmpty(paramKey) && !string.IsNullOrEmpty(paramValue))

                query[paramKey] = paramValue.IndexOf("{#") == -1 ? HttpUtility.UrlEncode(paramValue) : paramValue;
            else
                query.Remove(paramKey);

            // add parent id
            if (!string.IsNullOrEmpty(parentIdKey) && !string.IsNullOrEmpty(parentIdValue))
                query[parentIdKey] = parentIdValue;
            else
                query.Remove(parentIdKey);

            // The result keeps the current request path and all other incoming query parameters,
            // and changes only the keys handled above.
            return request.Path + query.ToString();
        }

        /// <summary>
        /// Removes querystring key from url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="key">The key.</param>
        public static string RemoveQueryStringKey(string url, string key)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(key))
                return url;

            int queryStart = url.IndexOf("?");
            if (queryStart > -1)
            {
                // The query includes the leading "?", which ParseQueryString skips.
                string query = url.Remove(0, queryStart);
                System.Collections.Specialized.NameValueCollection nv = System.Web.HttpUtility.ParseQueryString(query);

                if (!nv.HasKeys())
                    return url;

                // ParseQueryString unescapes the values, so they are encoded again when written
                // back, each value of a repeated key on its own.
                StringBuilder newQuery = new StringBuilder("?", url.Length);

                foreach (string skey in nv.Keys)
                {
                    if (skey != key)
                        foreach (string value in nv.GetValues(skey))
                            newQuery.AppendFormat("{0}={1}&", HttpUtility.UrlEncode(skey), HttpUtility.UrlEncode(value));
                }
                // This drops the trailing "&". When every key was removed, it drops the "?" itself
                // and leaves the bare path.
                newQuery.Remove(newQuery.Length - 1, 1);
                url = url.Remove(queryStart);
                url = url + newQuery.ToString();
            }

            return url;
        }

        /// <summary>
        /// Loads the control, using the application trust level specified in web.config.
        /// </summary>
        /// <param name="virtualPath">The virtual path of the user control to load.</param>
        /// <returns></returns>
        public static UserControl LoadControl(string virtualPath)
        {
            return LoadControl(virtualPath, null);
        }

        /// <summary>
        /// Loads the control, using the application trust level specified in web.config.
        /// </summary>
        /// <param name="virtualPath">The virtual path.</param>
        /// <param name="page">The page.</param>
        /// <returns></returns>
        public static UserControl LoadControl(string virtualPath, System.Web.UI.Page page)
        {
            // BuildManager compiles the .ascx at this virtual path. The cast throws if the
            // compiled type is not a UserControl.
            UserControl c = (UserControl)
                BuildManager.CreateInstanceFromVirtualPath(
                    virtualPath,
                    typeof(TemplateControl));

            // InitializeAsUserControl is required for a control that was created outside
            // Page.LoadControl. A null page is allowed and leaves the control detached.
            c.InitializeAsUserControl(page);

            return c;
        }

        /// <summary>
        /// Gets the template declaration from resource.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="assemblyInfo">The assembly info.</param>
        public static string GetTemplateDeclarationFromResource(string fileName, Type assemblyInfo)
        {
            // A missing name or type is rejected up front. A resource that does not exist returns
            // null instead of throwing.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (assemblyInfo == null)
            {
                throw new ArgumentNullException("assemblyInfo");
            }

            string mainTemplateContents = null;

            // Get the specified template resource stream from the provider's assembly
            using (Stream stream = assemblyInfo.Assembly.GetManifestResourceStream(fileName))
            {
                if (stream != null)
                {
                    // The reader detects a byte order mark to pick the encoding and defaults to
                    // UTF-8.
                    using (StreamReader s = new StreamReader(stream, true))
                    {
                        mainTemplateContents = s.ReadToEnd();
                    }
                }
            }

            return mainTemplateContents;
        }

        /// <summary>
        /// Gets the resource type.
        /// </summary>
        /// <param name="assemblyInfo">The assembly info.</param>
        /// <returns> The <see cref="ResourceManager"/> instance with the Messages resource.</returns>
        public static ResourceManager GetResourceManager(Type assemblyInfo)
        {
            if (assemblyInfo == null)
            {
                return null;
            }

            ResourceManager resourceManager;

            // The Dictionary is not safe for a read during a write, so every lookup and add is
            // made under the lock.
            lock (syncLock)
            {
                if (!resources.TryGetValue(assemblyInfo.Assembly, out resourceManager))
                {
                    // For example, "MyModule, Version=..., Culture=neutral" gives the base
                    // name "MyModule.Resources.Messages".
                    string assemblyName = assemblyInfo.Assembly.FullName;
                    int firstCommaIndex = assemblyName.IndexOf(',');

                    if (firstCommaIndex != -1)
                    {
                        assemblyName = assemblyName.Substring(0, firstCommaIndex);
                    }

                    resourceManager = new ResourceManager(assemblyName + ".Resources.Messages", assemblyInfo.Assembly);
                    // Managers are cached per assembly for the lifetime of the AppDomain.
                    resources.Add(assemblyInfo.Assembly, resourceManager);
                }
            }

            return resourceManager;
        }

        /// <summary>
        /// Creates a control from the declarative syntax found in the specified resource.
        /// </summary>
        public static Control GetTemplateFromResource(string fileName, Type assemblyInfo)
        {
            string mainTemplateContents = GetTemplateDeclarationFromResource(fileName, assemblyInfo);

            if (string.IsNullOrEmpty(mainTemplateContents))
            {
                throw new ArgumentException("Invalid embeded resource specified.", "fileName");
            }

            // Parsing needs a TemplateControl, and one shared instance is reused across all calls.
            return ControlUtils.FactoryTemplate.ParseControl(mainTemplateContents);
        }

        /// <summary>
        /// Finds the controls.
        /// </summary>
        /// <typeparam name="T">The type of the control.</typeparam>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        public static List<T> FindControls<T>(Control container) where T : Control
        {
            List<T> list = new List<T>();
            FindControls<T>(container.Controls, list);
            return list;
        }

        /// <summary>
        /// Finds the controls from of the type.
        /// </summary>
        /// <typeparam name="T">The control type.</typeparam>
        /// <param name="controls">The controls.</param>
        /// <param name="list">The list.</param>
        /// <remarks>
        /// This should be added in the collection.
        /// </remarks>
        public static void FindControls<T>(ControlCollection controls, List<T> list)

            where T : Control
        {
            // This walks the tree the same way as ControlHelper.GetChildControls, in pre-order and
            // excluding the root; "is T" matches derived types too, like the IsAssignableFrom test there.
            foreach (Control control in controls)
            {
                if (control is T)
                {
                    list.Add((T)control);
                }
                FindControls<T>(control.Controls, list);
            }
        }

        /// <summary>
        /// Gets the url route string.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentRoute()
        {
            string route = string.Empty;

            // Request[...] also searches form, cookie and server variables, not only the query
            // string.
            if (HttpContext.Current != null && HttpContext.Current.Request["route"] != null)
            {
                route = HttpContext.Current.Request["route"];
            }

            return route;
        }

        /// <summary>
        /// Generates the route string.
        /// </summary>
        /// <param name="route">The route.</param>
        public static string GenerateRouteString(IList<string> route)
        {
            if (route == null)
            {
                throw new ArgumentNullException("route");
            }

            if (route.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            foreach (string s in route)
            {
                // Segments are joined with "." and no escaping is done, so a segment that contains
                // "." is split apart again by ParseRoute. For example, ["a","b"] becomes "a.b".
                sb.AppendFormat("{0}.", s);
            }

            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Parses the route.
        /// </summary>
        /// <param name="route">The route.</param>
        public static List<string> ParseRoute(string route)
        {
            if (route == null)
            {
                throw new ArgumentNullException("route");
            }

            List<string> list = new List<string>();

            // Empty segments are dropped, so "a..b." parses to ["a","b"] and an empty route gives
            // an empty list.
            string[] split = route.Split('.');

            for (int i = 0; i < split.Length; i++)
            {
                if (split[i] != string.Empty)
                {
                    list.Add(split[i]);
                }
            }

            return list;
        }
        /// <summary>
        /// Copies the route up to and including the first segment equal to lastElement. If there is
        /// no match, the whole route is returned.
        /// </summary>
        public static List<string> SliceRoute(IList<string> route, string lastElement)
        {
            List<string> newRoute = new List<string>();

            foreach (string item in route)
            {
                newRoute.Add(item);

                if (item == lastElement)
                {
                    return newRoute;
                }
            }

            return newRoute;
        }
        /// <summary>
        /// Tests whether commandName appears at any position in the current request's route, not
        /// only the last one.
        /// </summary>
        public static bool IsCurrentCommand(string commandName)
        {
            List<string> currentRoute = ControlUtils.ParseRoute(ControlUtils.GetCurrentRoute());

            foreach (string command in currentRoute)
            {
                if (command == commandName)
                {
                    return true;
                }
            }

            return false;
        }




        /// <summary>
        /// Gets the factory template used to parse templates.
        /// </summary>
        private static TemplateControl FactoryTemplate
        {
            get
            {
                // This is lazily created without a lock, so concurrent first calls may each build
                // one, and the last assignment wins.
                if (factoryTemplate == null)
                {
                    UserControl ctrl = new UserControl();

                    ctrl.InitializeAsUserControl(null);
                    // This reads the request's application path, so the first access has to happen
                    // during a request.
                    ctrl.AppRelativeVirtualPath = HttpContext.Current.Request.ApplicationPath;

                    factoryTemplate = ctrl;
                }

                return factoryTemplate;
            }
        }

        #endregion

        #region Template classes

        /// <summary>
        /// Class that wrapps a virtual path template and provides an ITemplate interface for it.
        /// </summary>
        private class VirtualPathTemplate : ITemplate
        {
            private string virtualPath;
            /// <summary>
            /// Initializes a new instance of the <see cref="VirtualPathTemplate"/> class.
            /// </summary>
            /// <param name="virtualPath">The virtual path.</param>
            public VirtualPathTemplate(string virtualPath)
            {
                this.virtualPath = virtualPath;
            }
            #region ITemplate Members
            /// <summary>
            /// Defines the template content and sets any bindings.
            /// </summary>
            /// <param name="container">The control to contain the template.</param>
            public void InstantiateIn(Control container)
            {
                if (container == null)
                {
                    throw new ArgumentNullException("container");
                }
                // just add a user control from the virtual path in the container.
                container.Controls.Add(ControlUtils.LoadControl(this.virtualPath, container.Page));
                // The template name lets a GenericContainer report which template was used. For
                // files, that name is the virtual path.
                if (container is GenericContainer)
                {
                    ((GenericContainer)container).TemplateName = this.virtualPath;
                }
            }
            #endregion
        }

        /// <summary>
        /// This class takes a string that represents an ascx file and wraps it into a template. 
        /// This class will be used by the GenericContainer to create its content from a declaration.
        /// </summary>
        private class StringTemplate : ITemplate
        {
            private string name;

            /// <summary>
            /// Initializes a new instance of the <see cref="StringTemplate"/> class.
            /// </summary>
            /// <param name="declaration">The tempalte declaration.</param>
            public StringTemplate(string declaration)
                : this(declaration, null, string.Empty)
            {
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="StringTemplate"/> class.
            /// </summary>
            /// <param name="declaration">The tempalte declaration.</param>
            /// <param name="templateName">The template name.</param>
            public StringTemplate(string declaration, string templateName)
                : this(declaration, null, templateName)
            {
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="StringTemplate"/> class.
            /// </summary>
            /// <param name="declaration">The declaration.</param>
            /// <param name="resourceManager">The resource manager.</param>
            /// <param name="templateName">The template name.</param>
            public StringTemplate(string declaration, ResourceManager resourceManager, string templateName)
            {
                // The declaration is parsed once when the template is built. The parsed result is
                // reused for every InstantiateIn call on the cached template.
                this.rootBuilder = new RootBuilder(resourceManager, declaration);

                this.name = templateName;
            }

            #region ITemplate Members
            /// <summary>
            /// Builds the template this classs indentifies given a container for it.
            /// </summary>
            /// <param name="container">The control to contain the template.</param>
            public void InstantiateIn(Control container)
            {
                if (container == null)
                {
                    throw new ArgumentNullException("container");
                }

                // Parsed controls go into an intermediate Control, so the container gets exactly
                // one new child for each instantiation.
                Control innerContainer = new Control();

                this.rootBuilder.CreateChildControls(innerContainer, innerContainer);

                container.Controls.Add(innerContainer);

                if (container is GenericContainer)
                {
                    ((GenericContainer)container).TemplateName = this.name;
                }
            }
            #endregion

            RootBuilder rootBuilder;
        }

        #endregion

        #region Private fields and constants

        // Default module config
        private static ControlsConfig config = ConfigManager.GetSection<ControlsConfig>();
        private static readonly object syncLock = new object();
        private static Dictionary<System.Reflection.Assembly, ResourceManager> resources = new Dictionary<System.Reflection.Assembly, ResourceManager>();
        private static TemplateControl factoryTemplate = null;
        #endregion

    }

}
