using System;
using System.Linq;
using System.Drawing.Text;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CTEdit.Core {
  /// <summary>
  /// Wraps a font collection, optionally loaded from raw font bytes held in unmanaged memory;
  /// dispose it to release that memory and the collection.
  /// </summary>
  public class ResourceFont :IDisposable{
    private FontCollection fontCollection;
    private FontFamily[] fontFamilies;
    private bool isDisposed;
    private IntPtr memory=IntPtr.Zero;

    /// <summary>
    /// Create a font from byte arraay imported from an external resx file
    /// </summary>
    /// <param name="fontResource">byte data imported from a resource file</param>
    public ResourceFont(byte[] fontResource) {
      // convert the byte [] into an unmanaged memory pointer

      if (fontResource != null) {
         // The memory must stay allocated while the private collection uses it, so it is freed
         // only in DisposeCore, never here.
         memory= Marshal.AllocHGlobal(fontResource.Length);
        Marshal.Copy(fontResource, 0, memory, fontResource.Length);

        PrivateFontCollection privateCollection = new PrivateFontCollection();
        privateCollection.AddMemoryFont(memory, fontResource.Length);
        fontCollection = privateCollection;

        // also add the installed font collection
        fontFamilies = fontCollection.Families.Concat(new InstalledFontCollection().Families).ToArray();
      } else {
        // A null resource means no unmanaged memory is allocated; memory stays IntPtr.Zero and
        // DisposeCore skips freeing it.
        fontCollection = new InstalledFontCollection();
        fontFamilies = fontCollection.Families;
      }
    }

    /// <summary>
    /// Gets the font families.
    /// </summary>
    /// <value>The font families.</value>
    public FontFamily[] FontFamilies {
      get {
        return fontFamilies;
      }
    }

    /// <summary>
    /// Releases unmanaged resources and performs other cleanup operations before the
    /// <see cref="ResourceFont"/> is reclaimed by garbage collection.
    /// </summary>
    ~ResourceFont() {
      // if not disposed manually,force disposing
      if (!isDisposed) {
        // The finalizer path does not set isDisposed, which is harmless because the object is
        // being reclaimed anyway.
        DisposeCore();
      }
    }

    /// <summary>
    /// Disposes the object;
    /// </summary>
    public void Dispose() {
      if (!isDisposed) {
        DisposeCore();
        isDisposed = true;
        // get rid of the finalizer to free up memory
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Clean up the object
    /// </summary>
    private void DisposeCore() {
      // release unmanaged memory
      if (memory != IntPtr.Zero) {
        Marshal.FreeHGlobal(memory);
      }
      // DisposeCore is only reached through the isDisposed guard, so the collection is disposed at
      // most once through Dispose.
      fontCollection.Dispose();
    }
  }
}
