// Stand-in for WCF RIA Services' hosting library (System.ServiceModel.DomainServices.Hosting) and
// for the IIS that runs the web app: no registry serves the one, and no ASP.NET server runs here.
// Usage: DomainServices.exe --root WEB_APP_FOLDER --port PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Server;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace System.ServiceModel.DomainServices.Hosting
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EnableClientAccessAttribute : Attribute
    {
    }

    public static class DomainServiceHost
    {
        private static Dictionary<string, Type> _services;
        private static Type[] _entityTypes;

        public static void Main(string[] args)
        {
            var root = Path.GetFullPath(args[Array.IndexOf(args, "--root") + 1]);
            Start(root, int.Parse(args[Array.IndexOf(args, "--port") + 1]), Path.Combine(root, "App_Data"));
            Console.WriteLine("Serving " + root);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Loads the web app as ASP.NET would and answers on 127.0.0.1:port.</summary>
        public static void Start(string root, int port, string dataDirectory)
        {
            var setup = new AppDomainSetup { ApplicationBase = root, PrivateBinPath = "bin", ConfigurationFile = Path.Combine(root, "Web.config") };
            var domain = AppDomain.CreateDomain(root, null, setup);
            domain.SetData("DataDirectory", dataDirectory);
            // The paths an ASP.NET host gives the web app, so that the web configuration (which Entity Framework turns to
            // once System.Web is loaded) reads the app's Web.config.
            domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            domain.SetData(".appPath", root + "/");
            domain.SetData(".appVPath", "/");
            domain.SetData("port", port);
            domain.DoCallBack(Listen);
        }

        private static void Listen()
        {
            var domain = AppDomain.CurrentDomain;
            var types = Directory.GetFiles(Path.Combine(domain.BaseDirectory, "bin"), "*.dll")
                .Select(f => { try { return Assembly.LoadFrom(f); } catch (BadImageFormatException) { return null; } })
                .Where(a => a != null && a.GetReferencedAssemblies().Any(n => n.Name == typeof(DomainService).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes()).ToList();
            _services = types.Where(t => t.IsDefined(typeof(EnableClientAccessAttribute), false) && typeof(DomainService).IsAssignableFrom(t))
                .ToDictionary(t => t.FullName.Replace('.', '-') + ".svc");
            _entityTypes = _services.Values.SelectMany(t => t.GetMethods()).Where(DomainService.IsQuery).Select(m => m.ReturnType.GetGenericArguments()[0]).ToArray();
            var inherits = Regex.Match(File.ReadAllText(Path.Combine(domain.BaseDirectory, "Global.asax")), "Inherits=\"([^\"]+)\"").Groups[1].Value;
            var global = types.Single(t => t.FullName == inherits);
            global.GetMethod("Application_Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(Activator.CreateInstance(global), new object[] { null, EventArgs.Empty });
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + domain.GetData("port") + "/");
            listener.Start();
            // One background thread answers requests one after another, unlike IIS, which serves
            // requests concurrently.
            new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        /// <summary>GET .svc/QUERY?PARAMETERS runs a query; POST .svc/SubmitChanges submits a change set.</summary>
        private static void Serve(HttpListenerContext context)
        {
            DomainService service = null;
            object result;
            try
            {
                var path = context.Request.Url.AbsolutePath.Split('/');
                service = DomainService.Factory.CreateDomainService(_services[path[1]], new DomainServiceContext());
                result = context.Request.HttpMethod == "POST"
                    ? (object)service.Submit((ChangeSetEntry[])Serializer(typeof(ChangeSetEntry[])).ReadObject(context.Request.InputStream))
                    : service.Query(path[2], context.Request.QueryString);
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                result = new DomainServiceFault { ErrorMessage = e.GetBaseException().Message };
            }
            finally
            {
                if (service != null)
                    DomainService.Factory.ReleaseDomainService(service);
            }
            using (var output = context.Response.OutputStream)
                Serializer(result.GetType()).WriteObject(output, result);
        }

        private static DataContractSerializer Serializer(Type type)
        {
            return new DataContractSerializer(type, _entityTypes, int.MaxValue, false, false, null, new ProxyResolver());
        }

        /// <summary>Writes a proxy of an entity (a subclass made at run time) under its entity's contract.</summary>
        private class ProxyResolver : DataContractResolver
        {
            public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
            {
                return knownTypeResolver.TryResolveType(type.Assembly.IsDynamic ? type.BaseType : type, declaredType, null, out typeName, out typeNamespace);
            }

            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
            {
                return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
            }
        }
    }
}
