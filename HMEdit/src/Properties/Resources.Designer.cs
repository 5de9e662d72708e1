namespace HMEdit.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("HMEdit.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap _new {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("_new"); }
        }
        
        internal static global::System.Drawing.Bitmap folder_page {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("folder_page"); }
        }
        
        internal static global::System.Drawing.Bitmap disk {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("disk"); }
        }
        
        internal static global::System.Drawing.Bitmap vector {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("vector"); }
        }
        
        internal static global::System.Drawing.Bitmap exclamation {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("exclamation"); }
        }
    }
}
