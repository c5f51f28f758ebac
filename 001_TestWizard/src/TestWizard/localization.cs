/*
 * Reads the master.xml manifest resource embedded in the executing assembly, turns its feature
 * elements into a checkable TreeView, and defines the strongly typed resource class strings.
 * FillTreeView builds nodes for visible features marked cedeploy and records hidden feature ids in
 * a list supplied by the caller. Each node is named after its feature id, so later code can find
 * features by Name. GetXmlTextReader opens the same resource for other readers, such as AddFiles
 * in makeCabFile. strings wraps a lazily created ResourceManager and exposes one property per key.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace TestWizard
{
    /// <summary>
    /// Both methods find master.xml the same way: they walk all manifest resource names and keep
    /// the last one ending in "master.xml".
    /// </summary>
    class MasterXML
    {
        /// <summary>
        /// treeView1 is cleared first, so each call rebuilds the tree. hidden is only appended to,
        /// so ids from earlier calls stay in it unless the caller clears it.
        /// </summary>
        public static void FillTreeView(TreeView treeView1, System.Collections.ArrayList hidden, TestWizard.WizardData wizData)
        {
            treeView1.Nodes.Clear();
            bool has_cedeploy = false;
            System.IO.Stream stream = null;
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            string[] resources = myAssembly.GetManifestResourceNames();
            foreach (string resource in resources)
            {
                if (resource.EndsWith("master.xml"))
                {
                    // When more than one resource name matches, the earlier stream is closed and
                    // the last match is the one read.
                    if (stream != null)
                        stream.Close();
                    stream = myAssembly.GetManifestResourceStream(resource);
                    if (stream == null)
                    {
                        MessageBox.Show("Error: can't find master.xml");
                        stream.Close();
                        stream = null;
                    }
                }
            }

            XmlTextReader reader = new XmlTextReader(stream);
            // With a null XmlResolver the reader resolves no external entities or DTDs.
            reader.XmlResolver = null;
            // parents[d] holds the node made for the feature at depth d, so a feature at depth d
            // attaches to parents[d - 1]. The array covers depths 0 through 9.
            TreeNode[] parents = new TreeNode[10];
            using (reader)
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Only feature elements affect the tree. Other elements are passed over.
                        if (reader.Name == "feature")
                        {
                            // A feature that gets no node leaves no parent for the features
                            // inside it.
                            parents[reader.Depth] = null;
                            // Only the exact string "true" hides a feature, so a missing hidden
                            // attribute counts as visible.
                            if (reader.GetAttribute("hidden") != "true")
                            {
                                // Only visible features marked cedeploy="true" get a node. Other
                                // visible features are neither shown nor added to hidden.
                                if (reader.GetAttribute("cedeploy") == "true")
                                {
                                    has_cedeploy = true;
                                    // The label is looked up in the resources under the feature's
                                    // id. When no resource has that key, it falls back to the name
                                    // attribute.
                                    string featureText = wizData.res.GetString(reader.GetAttribute("id"));
                                    if (featureText == null)
                                        featureText = reader.GetAttribute("name");
                                    TreeNode newNode = new TreeNode(featureText);
                                    // The node's Name carries the id so that FeatureIsChecked in
                                    // makeCabFile can match checked features to master.xml.
                                    newNode.Name = reader.GetAttribute("id");

                                    // Example: with wizData.lang "de", an offByDefault feature
                                    // whose lang is "de" starts checked, while one whose lang is
                                    // "fr" or missing starts unchecked. Features without
                                    // offByDefault="true" always start checked.
                                    if (reader.GetAttribute("offByDefault") == "true")
                                    {
                                            if (reader.GetAttribute("lang") == wizData.lang)
                                            {
                                                newNode.Checked = true;
                                            }
                                            else
                                            {
                                                newNode.Checked = false;
                                            }

                                    }
                                    else
                                    {
                                        newNode.Checked = true;
                                    }

                                    if (reader.GetAttribute("expand") == "true")
                                    {
                                        newNode.Expand();
                                    }
                                    parents[reader.Depth] = newNode;
                                    // Depth 1 is a direct child of the root element, so the node
                                    // goes straight into the tree.
                                    if (reader.Depth == 1)
                                    {
                                        treeView1.Nodes.Add(newNode);
                                    }
                                    else
                                    {
                                        TreeNode parent = parents[reader.Depth - 1];
                                        // parent is null when the enclosing feature got no node,
                                        // because it was hidden or not cedeploy. The node is then
                                        // placed at the top level.
                                        if (parent != null)
                                            parent.Nodes.Add(newNode);
                                        else
                                            treeView1.Nodes.Add(newNode);

                                    }
                                }
                                else
                                {
                                    has_cedeploy = false;
                                }
                            }
                            else
                            {
                                // A hidden feature is recorded by id in the caller's list instead
                                // of getting a node.
                                string id = reader.GetAttribute("id");
                                hidden.Add(id);
                                if (has_cedeploy)
                                {
                                        has_cedeploy = false;
                                }
                            }
                        }
                        break;
                    case XmlNodeType.Text: //Display the text in each element.
                        // Element text is only written to the console and has no effect on the
                        // tree.
                        Console.WriteLine(reader.Value);
                        break;
                    case XmlNodeType.Attribute: 
                        break;
                    case XmlNodeType.EndElement: 
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a reader positioned before the first node. The caller owns it and disposes it,
        /// as AddFiles does with a using block.
        /// </summary>
        public static XmlTextReader GetXmlTextReader()
        {
            System.IO.Stream stream = null;
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            string[] resources = myAssembly.GetManifestResourceNames();
            foreach (string resource in resources)
            {
                if (resource.EndsWith("master.xml"))
                {
                    if (stream != null)
                        stream.Close();
                    stream = myAssembly.GetManifestResourceStream(resource);
                    if (stream == null)
                    {
                        MessageBox.Show("Error: can't find master.xml");
                        stream.Close();
                        stream = null;
                    }
                }
            }

            // Each call opens its own stream, so every caller reads the document from the start.
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            return reader;
        }
    }
}

namespace TestWizard {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Globalization;
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class strings {
        
        /// <summary>
        /// Created on the first read of ResourceManager and reused for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null unless set through Culture. While it is null, ResourceManager.GetString uses the
        /// thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name "TestWizard.strings" has to match the resources embedded in
                    // this class's assembly, or lookups fail with
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TestWizard.strings", typeof(strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // A new value applies to every property read after it, because each getter passes
            // resourceCulture on each call.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property looks up its own name as the key on every read, so a key found in no
        /// culture yields null instead of throwing.
        /// </summary>
        internal static string DW_ABORT {
            get {
                return ResourceManager.GetString("DW_ABORT", resourceCulture);
            }
        }
        
        internal static string DW_BACK {
            get {
                return ResourceManager.GetString("DW_BACK", resourceCulture);
            }
        }
        
        internal static string DW_CANCEL {
            get {
                return ResourceManager.GetString("DW_CANCEL", resourceCulture);
            }
        }
        
        internal static string DW_CANCEL_MSG {
            get {
                return ResourceManager.GetString("DW_CANCEL_MSG", resourceCulture);
            }
        }
        
        internal static string DW_CHANGE {
            get {
                return ResourceManager.GetString("DW_CHANGE", resourceCulture);
            }
        }
        
        internal static string DW_CHANGE_FOLDNAME {
            get {
                return ResourceManager.GetString("DW_CHANGE_FOLDNAME", resourceCulture);
            }
        }
        
        internal static string DW_CHANGE_LOOKIN {
            get {
                return ResourceManager.GetString("DW_CHANGE_LOOKIN", resourceCulture);
            }
        }
        
        internal static string DW_CHANGE_SUB {
            get {
                return ResourceManager.GetString("DW_CHANGE_SUB", resourceCulture);
            }
        }
        
        internal static string DW_CHANGE_TITLE {
            get {
                return ResourceManager.GetString("DW_CHANGE_TITLE", resourceCulture);
            }
        }
        
        internal static string DW_DEST_INSTDIR {
            get {
                return ResourceManager.GetString("DW_DEST_INSTDIR", resourceCulture);
            }
        }
        
        internal static string DW_DEST_SUB {
            get {
                return ResourceManager.GetString("DW_DEST_SUB", resourceCulture);
            }
        }
        
        internal static string DW_DEST_TITLE {
            get {
                return ResourceManager.GetString("DW_DEST_TITLE", resourceCulture);
            }
        }
        
        internal static string DW_EXIT {
            get {
                return ResourceManager.GetString("DW_EXIT", resourceCulture);
            }
        }
        
        internal static string DW_EXIT_MSG {
            get {
                return ResourceManager.GetString("DW_EXIT_MSG", resourceCulture);
            }
        }
        
        internal static string DW_EXIT_TITLE {
            get {
                return ResourceManager.GetString("DW_EXIT_TITLE", resourceCulture);
            }
        }
        
        internal static string DW_FILESINUSE_MSG {
            get {
                return ResourceManager.GetString("DW_FILESINUSE_MSG", resourceCulture);
            }
        }
        
        internal static string DW_FINISH {
            get {
                return ResourceManager.GetString("DW_FINISH", resourceCulture);
            }
        }
        
        internal static string DW_IGNORE {
            get {
                return ResourceManager.GetString("DW_IGNORE", resourceCulture);
            }
        }
        
        internal static string DW_INSTALL {
            get {
                return ResourceManager.GetString("DW_INSTALL", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up like the other keys, with the current Culture or UI culture choosing which
        /// translation is returned.
        /// </summary>
        internal static string DW_LANGID {
            get {
                return ResourceManager.GetString("DW_LANGID", resourceCulture);
            }
        }
        
        internal static string DW_NEWFOLDER {
            get {
                return ResourceManager.GetString("DW_NEWFOLDER", resourceCulture);
            }
        }
        
        internal static string DW_NEXT {
            get {
                return ResourceManager.GetString("DW_NEXT", resourceCulture);
            }
        }
        
        internal static string DW_NO {
            get {
                return ResourceManager.GetString("DW_NO", resourceCulture);
            }
        }
        
        internal static string DW_OK {
            get {
                return ResourceManager.GetString("DW_OK", resourceCulture);
            }
        }
        
        internal static string DW_PROGRESS_MSG {
            get {
                return ResourceManager.GetString("DW_PROGRESS_MSG", resourceCulture);
            }
        }
        
        internal static string DW_PROGRESS_SUB {
            get {
                return ResourceManager.GetString("DW_PROGRESS_SUB", resourceCulture);
            }
        }
        
        internal static string DW_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("DW_PROGRESS_TITLE", resourceCulture);
            }
        }
        
        internal static string DW_READY_MSG {
            get {
                return ResourceManager.GetString("DW_READY_MSG", resourceCulture);
            }
        }
        
        internal static string DW_READY_SUB {
            get {
                return ResourceManager.GetString("DW_READY_SUB", resourceCulture);
            }
        }
        
        internal static string DW_READY_TITLE {
            get {
                return ResourceManager.GetString("DW_READY_TITLE", resourceCulture);
            }
        }
        
        internal static string DW_RETRY {
            get {
                return ResourceManager.GetString("DW_RETRY", resourceCulture);
            }
        }
        
        internal static string DW_UPLEVEL {
            get {
                return ResourceManager.GetString("DW_UPLEVEL", resourceCulture);
            }
        }
        
        internal static string DW_WELCOME_MSG {
            get {
                return ResourceManager.GetString("DW_WELCOME_MSG", resourceCulture);
            }
        }
        
        internal static string DW_WELCOME_WARNING {
            get {
                return ResourceManager.GetString("DW_WELCOME_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the rest, this value follows Culture at the time of the read, so changing Culture
        /// changes later results without rebuilding anything.
        /// </summary>
        internal static string DW_YES {
            get {
                return ResourceManager.GetString("DW_YES", resourceCulture);
            }
        }
    }
}
