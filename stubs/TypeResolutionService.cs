// Stand-in for the CMS utility type resolver (Telerik.Utilities.TypeResolutionService): resolves "Type" and
// "Type, Assembly" names through the site's build manager (App_Code and bin), Type.GetType and the loaded assemblies.
namespace Telerik.Utilities
{
    using System;
    using System.Reflection;
    using System.Web.Compilation;
    using System.Web.Hosting;

    /// <summary>
    /// Resolves type names.
    /// </summary>
    public static class TypeResolutionService
    {
        /// <summary>
        /// Resolves a type name; returns null when no type has it.
        /// </summary>
        /// <param name="typeName">A full type name or an assembly-qualified one.</param>
        public static Type ResolveType(string typeName)
        {
            return TypeResolutionService.ResolveType(typeName, false, false);
        }

        /// <summary>
        /// Resolves a type name.
        /// </summary>
        /// <param name="typeName">A full type name or an assembly-qualified one.</param>
        /// <param name="throwOnError">Whether an unknown name throws instead of giving null.</param>
        /// <param name="ignoreCase">Whether the name is compared without case.</param>
        public static Type ResolveType(string typeName, bool throwOnError, bool ignoreCase)
        {
            Type type = HostingEnvironment.IsHosted ? BuildManager.GetType(typeName, false, ignoreCase) : null;
            if (type == null)
            {
                type = Type.GetType(typeName, false, ignoreCase);
            }
            if (type == null)
            {
                string name = typeName.Split(',')[0].Trim();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name, false, ignoreCase);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            if (type == null && throwOnError)
            {
                throw new TypeLoadException(string.Format("Cannot resolve the type \"{0}\".", typeName));
            }
            return type;
        }
    }
}
