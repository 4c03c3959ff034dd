[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Cms.Web.UI.Tests
{
    using System;
    using System.Reflection;
    using System.Web;

    /// <summary>
    /// Runs test bodies inside the ASP.NET application domain that ApplicationHost creates for example/.
    /// </summary>
    public sealed class AppHost : MarshalByRefObject
    {
        /// <summary>
        /// Starts the application as the host does, with one request through the ASP.NET pipeline (this compiles App_Code).
        /// </summary>
        public void Start()
        {
            WebHost.Serve("/Default.aspx");
        }

        /// <summary>
        /// Runs the method and returns the text of its failure, or null when it passed.
        /// </summary>
        public string Invoke(string typeName, int methodToken)
        {
            try
            {
                Type type = Type.GetType(typeName, true);
                MethodBase method = type.Module.ResolveMethod(methodToken);
                object target = method.IsStatic ? null : Activator.CreateInstance(type, true);
                method.Invoke(target, null);
                return null;
            }
            catch (TargetInvocationException ex)
            {
                return ex.InnerException.ToString();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Keeps the host alive for the whole test run.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
