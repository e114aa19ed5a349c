/*
 * Checks that LastViewContext, obtained through MEF, saves the last view's name, needed plugins
 * and typed values to Settings.Default.LastView. It then checks that a new container reads them
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using Elnolin.Features.LastView;
using Elnolin.Properties;
using Elnolin.Sdk.Features.LastView;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class LastViewTests
    {
        [Fact]
        public void TheLastViewIsKeptInTheSettingsWithItsValuesTypes()
        {
            var saved = Settings.Default.LastView;
            try
            {
                // Using two separate containers makes the second context read the stored setting
                // rather than reuse the first context's memory.
                using (var container = new CompositionContainer(new TypeCatalog(typeof(LastViewContext))))
                {
                    container.GetExportedValue<ILastViewContext>().Save("Music.Album", new[] { "FaceRecognition" }, new Dictionary<string, object> { { "Key", 42L }, { "Mode", DayOfWeek.Friday } });
                }

                using (var container = new CompositionContainer(new TypeCatalog(typeof(LastViewContext))))
                {
                    var context = container.GetExportedValue<ILastViewContext>();
                    Assert.True(context.IsValid);
                    Assert.Equal("Music.Album", context.Name);
                    Assert.Equal(new[] { "FaceRecognition" }, context.NeededPlugins);
                    Assert.Equal(42L, context.Configuration["Key"]);
                    // The long and the enum value come back with their own types, not as strings.
                    Assert.Equal(DayOfWeek.Friday, context.Configuration["Mode"]);

                    // A value that names a type which cannot be found marks the context invalid
                    // and leaves no configuration.
                    context.Load("<LastView Name=\"Music.Album\"><Value Key=\"Key\" Type=\"No.Such.Type\">1</Value></LastView>");
                    Assert.False(context.IsValid);
                    Assert.Empty(context.Configuration);
                }
            }
            finally
            {
                // The setting is shared, so the saved value is put back and stored again.
                Settings.Default.LastView = saved;
                Settings.Default.Save();
            }
        }
    }
}
