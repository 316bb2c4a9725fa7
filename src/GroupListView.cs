/*
 * A user control that hosts a single GroupListControl, created in InitializeComponent. The control
 * starts at 150x150 and is anchored on all four sides, so it resizes with the view.
 * GetGroupListControl hands it to callers.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    public class GroupListView : UserControl, IGroupListView
    {
        private IContainer components;

        private GroupListControl listControl;

        private IImageService imageService = null;

        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here; base.Dispose then disposes the child
            // controls.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            listControl = new GroupListControl();
            components = new Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            //
            // listControl
            //
            listControl.Anchor = ( ( AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right ));
            listControl.Location = new System.Drawing.Point(0, 0);
            listControl.Size = new System.Drawing.Size(150, 150);
            listControl.Name = "listControl";
            listControl.TabIndex = 0;

            // Add controls to the surface.

            Controls.Add(listControl);
        }

        public GroupListView( IImageService imageService )
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            // Give this the focus.
            listControl.Focus();
        }

        public GroupListControl GetGroupListControl()
        {
            return listControl;
        }
    }
}
