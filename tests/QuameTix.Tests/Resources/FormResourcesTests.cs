using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;

namespace QuameTix.Tests.Resources
{
    /// <summary>
    /// Every form of the program builds from its resources: a missing resource set throws
    /// MissingManifestResourceException, and a missing entry makes InitializeComponent throw
    /// (a null unboxed or handed on), so either fails the test. Forms whose constructors take
    /// arguments get empty or default ones; what their own code then does with them is not tested here.
    /// </summary>
    [Collection("WinForms")]
    public class FormResourcesTests
    {
        private readonly ITestOutputHelper _output;

        public FormResourcesTests(ITestOutputHelper output)
        {
            _output = output;
        }

        // An empty list, array or string, a value type's default, a new object where the type
        // can be made without arguments (a grid, a comm object), else null.
        private static object Argument(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (typeof(IList).IsAssignableFrom(type) || !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                try { return Activator.CreateInstance(type); } catch { }
            }
            return null;
        }

        private static bool IsResourceFault(Exception e)
        {
            for (; e != null; e = e.InnerException)
            {
                if (e is MissingManifestResourceException) return true;
                var frame = new System.Diagnostics.StackTrace(e).GetFrames()?.FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly == typeof(Program).Assembly);
                if (frame != null && frame.GetMethod().Name == "InitializeComponent") return true;
            }
            return false;
        }

        [Fact]
        public void Each_form_builds_from_its_resources()
        {
            var failed = new List<string>();
            var forms = typeof(Program).Assembly.GetTypes()
                .Where(t => typeof(Form).IsAssignableFrom(t) && !t.IsAbstract)
                .ToList();
            Assert.True(forms.Count > 80);
            foreach (Type type in forms)
            {
                ConstructorInfo ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                try
                {
                    using ((Form)ctor.Invoke(ctor.GetParameters().Select(p => Argument(p.ParameterType)).ToArray())) { }
                }
                catch (Exception e)
                {
                    Exception inner = e is TargetInvocationException ? e.InnerException : e;
                    if (IsResourceFault(inner)) failed.Add(type.Name + ": " + inner);
                    else _output.WriteLine("not built with empty arguments: " + type.Name + ": " + inner.GetType().Name + " " + inner.StackTrace.Split('\n').FirstOrDefault(l => l.Contains("QuameTix")));
                }
            }
            Assert.True(failed.Count == 0, string.Join("\n", failed));
        }

        [Fact]
        public void A_message_of_the_program_has_its_text()
        {
            Assert.False(string.IsNullOrWhiteSpace(QuameTix.Properties.Resources.ResourceManager.GetString("message_FirmUpToDate")));
        }
    }
}
