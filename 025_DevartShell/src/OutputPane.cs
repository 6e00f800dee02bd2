/*
 * Holds the state of one named output pane of an OutputService: caption, icon index, position,
 * whether lines show time and may contain errors, visibility, and a nesting counter for grouped
 * output. The icon image is fetched from the shell's image list on first use and owned by the
 * pane, which disposes it when replaced or in Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    internal class OutputPane : IDisposable
    {
        // fields
        protected OutputService outputService;
        protected string name = string.Empty;
        protected string caption = string.Empty;
        protected int iconIndex = -1;
        protected int position = -1;
        protected bool showTime;
        protected bool visible = true;
        /// <summary>
        /// Depth of BeginGroup calls not yet closed by EndGroup; IsGroup reports whether it is
        /// above zero.
        /// </summary>
        protected int groupStarted;
        protected Image icon;
        private bool canContainErrors;

        // constructors
        public OutputPane(OutputService service, string name, string caption, int iconIndex, int position, bool showTime, bool canContainErrors)
        {
            outputService = service;
            this.name = name;
            this.caption = caption;
            this.iconIndex = iconIndex;
            this.position = position;
            this.showTime = showTime;
            this.canContainErrors = canContainErrors;
        }

        // properties
        public string Name
        {
            get { return name; }
        }
        public bool CanContainErrors
        { 
            get { return canContainErrors; }
        }
        public virtual string Caption
        {
            get { return caption; }
        }
        public int IconIndex
        {
            get { return iconIndex; }
        }
        public bool ShowTime
        {
            get { return showTime; }
        }
        public int Position
        {
            get { return position; }
        }
        public bool IsGroup
        {
            get { return groupStarted > 0; }
        }
        public virtual bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        public OutputService OutputService
        {
            get { return outputService; }
        }
        public System.Drawing.Image Icon
        {
            get
            {
                // Fetched lazily and kept; an iconIndex below zero means no icon unless one is
                // assigned.
                if (icon == null && iconIndex >= 0)
                    icon = ServiceManager.Images.GetImage(iconIndex);
                return icon;
            }
            set
            {
                // The setter disposes the previous image, so the pane owns whatever image is
                // assigned.
                if (icon != null)
                    icon.Dispose();
                icon = value;
            }
        }
        // methods
        public void BeginGroup()
        {
            groupStarted++;
        }
        public void EndGroup()
        {
            // An unmatched EndGroup only writes a warning, which keeps the counter from going
            // negative.
            if (groupStarted == 0)
            {
                Tracer.WriteWarningLine("Output: Trying to end unstarted group");
                return;
            }
            groupStarted--;
        }

        #region IDisposable Members
        public virtual void Dispose()
        {
            if (icon != null)
            {
                icon.Dispose();
                // Clearing the field lets Dispose run twice without disposing again, and a later
                // Icon read fetches the image anew.
                icon = null;
            }
        }
        #endregion

    }
}
