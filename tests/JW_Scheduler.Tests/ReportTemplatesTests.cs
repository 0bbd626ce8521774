using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The report templates that ship beside the program (src/Templates): FileReader.LoadTemplates lists them and
    /// SaveAndPrintViewModel.TemplatesAvailable offers one for every report type that ProcessReport prints.
    /// </summary>
    public class ReportTemplatesTests
    {
        [Fact]
        public void EveryReportTypeThatProcessReportPrints_HasAShippedTemplateThatLoadTemplatesLists()
        {
            // TEMPLATES_FOLDER ends in "\": where that is no separator it names a folder "Templates\" beside the program,
            // which is made a link to the shipped folder.
            if (!Directory.Exists(ProgramConstants.TEMPLATES_FOLDER))
            {
                Directory.CreateSymbolicLink(ProgramConstants.TEMPLATES_FOLDER, Path.Combine(AppContext.BaseDirectory, "Templates"));
            }
            var data = TestData.CreateDataObject();
            data.Templates = new FileReader(data).LoadTemplates();

            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.PrintingViewModels.SaveAndPrintViewModel", true);
            object viewModel = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("<JWSchedulerDataObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, data);
            FieldInfo reportType = type.GetField("_selectedReportType", BindingFlags.Instance | BindingFlags.NonPublic);
            PropertyInfo templatesAvailable = type.GetProperty("TemplatesAvailable");

            var printed = Enum.GetValues<ReportTypes>().Except(new[] { ReportTypes.NotSelected, ReportTypes.PersonsNoReport }).ToList();
            Assert.Equal(89, printed.Count);
            foreach (ReportTypes report in printed)
            {
                reportType.SetValue(viewModel, report);
                var templates = (List<Template>)templatesAvailable.GetValue(viewModel);
                Assert.True(templates.Count > 0, report + " has no template");
                Assert.All(templates, t => Assert.True(File.Exists(t.FilePath) && !t.Name.Contains('_'), t.FilePath));
            }
        }
    }
}
