using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.Models;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The one data object the tests use: made without its constructor (it creates WPF DispatcherTimers, which do not run
    /// here), with its collections and objects created as its field initialisers would.
    /// </summary>
    internal static class TestData
    {
        internal static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = (JWSchedulerDataObject)RuntimeHelpers.GetUninitializedObject(typeof(JWSchedulerDataObject));

            // The loop climbs the base types, because a base class's private fields show up only
            // on the type that declares them. DeclaredOnly makes each field come up once.
            for (Type type = typeof(JWSchedulerDataObject); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    try
                    {
                        Type fieldType = field.FieldType;
                        // These are left as they are: fields already set, value types, strings,
                        // types that cannot be created, WPF types, and types with no parameterless
                        // constructor.
                        if (field.GetValue(dataObject) != null || fieldType.IsValueType || fieldType.IsAbstract || fieldType.IsInterface
                            || fieldType == typeof(string) || (fieldType.Namespace ?? "").StartsWith("System.Windows")
                            || fieldType.GetConstructor(Type.EmptyTypes) == null)
                        {
                            continue;
                        }
                        // Collections and objects start empty instead of null, as the field
                        // initialisers would leave them.
                        field.SetValue(dataObject, Activator.CreateInstance(fieldType));
                    }
                    catch (Exception)
                    {
                        // A field of a Windows-only type (e.g. DispatcherTimer) stays null: the code under test does not use it.
                    }
                }
            }
            return dataObject;
        }

        /// <summary>The template that ships for a report type (src/Templates/&lt;area&gt;/&lt;report type&gt;/, copied beside the program).</summary>
        internal static string ShippedTemplate(string reportType)
        {
            // The search goes by folder name at any depth. Single() fails the test if the template
            // is missing or found twice.
            return Directory.GetDirectories(Path.Combine(AppContext.BaseDirectory, "Templates"), reportType, SearchOption.AllDirectories)
                .SelectMany(Directory.GetFiles).Single();
        }
    }
}
