// Stand-in for Xamarin.Forms.Svg: nothing is drawn here, so an SVG resource is handed on as a
// stream image source over the embedded file.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Svg
{
    public static class SvgImageSource
    {
        /// <summary>
        /// Finds the embedded resource whose name ends with resource in the calling assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageSource FromSvgResource(string resource, double width = 0, double height = 0)
        {
            var assembly = Assembly.GetCallingAssembly();
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(resource, StringComparison.Ordinal))
                ?? throw new ArgumentException($"No embedded resource ends with {resource} in {assembly.GetName().Name}.");
            return ImageSource.FromStream(() => assembly.GetManifestResourceStream(name));
        }
    }
}
