using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuameTix.Tests.Resources
{
    /// <summary>
    /// Every form of the program that can be made without arguments builds from its resources:
    /// a missing resource set or entry throws in its constructor.
    /// </summary>
    [Collection("WinForms")]
    public class FormResourcesTests
    {
        [Fact]
        public void Each_form_builds_from_its_resources()
        {
            var failed = new List<string>();
            var forms = typeof(Program).Assembly.GetTypes()
                .Where(t => typeof(Form).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            Assert.True(forms.Count > 20);
            foreach (Type type in forms)
            {
                try
                {
                    using ((Form)Activator.CreateInstance(type)) { }
                }
                catch (Exception e)
                {
                    failed.Add(type.Name + ": " + (e.InnerException ?? e));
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
