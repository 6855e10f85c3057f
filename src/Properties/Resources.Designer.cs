namespace PowerDialog.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PowerDialog.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap yello48 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("yello48", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap red48 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("red48", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap green48 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("green48", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap blue48 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("blue48", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap blue48off {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("blue48off", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap arrow_down12 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("arrow_down12", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap arrow_left12 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("arrow_left12", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Icon blue16 {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("blue16", resourceCulture)));
            }
        }
    }
}
