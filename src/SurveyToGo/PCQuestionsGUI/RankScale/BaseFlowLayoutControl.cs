/*
 * A wrapping flow panel that accepts dragged ExtendedWrappingButton topics and forwards DragOver
 * and DragDrop to handlers supplied by its owner. It tints itself grey while an accepted drag is
 * over it and turns white again on leave or drop. AddTopic and RemoveTopic only add or remove the
 * button among its child controls and always report success, while Answer is always null. Unload
 * detaches what the constructor hooked up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.PCQuestionsGUI.RankScale
{
    public class BaseFlowLayoutControl : FlowLayoutPanel, ITopicDropControl
    {        
        private DragEventHandler mDragDrop;
        private DragEventHandler mDragOver;
        private bool mAllowMultiSelection;

        /// <summary>
        /// Either handler may be null; the events then only change the background colour.
        /// </summary>
        public BaseFlowLayoutControl( DragEventHandler inDragOverEventHandler, DragEventHandler inDragDropEventHanlder )
        {
            AutoSize = true;
            FlowDirection = FlowDirection.LeftToRight;
            WrapContents = true;
            AllowDrop = true;
            this.DragLeave += new EventHandler( DragLeaveEvent );
            this.DragEnter += new DragEventHandler( DragEnterEvent );
             this.DragDrop += new DragEventHandler(DragDropEvent);            
            this.DragOver += new DragEventHandler(DragOverEvent);
            mDragDrop = inDragDropEventHanlder;
            mDragOver = inDragOverEventHandler;
        }
        public SurveyToGo.Logic.IAnswer Answer
        {
            get
            {
                return null;
            }
        }

        private void DragEnterEvent( object sender, DragEventArgs e )
        {
            // Only drags carrying an ExtendedWrappingButton get a Move effect; anything else is
            // refused with None.
            if (e.Data.GetDataPresent(typeof(ExtendedWrappingButton)))
            {
                e.Effect = DragDropEffects.Move;
                this.BackColor = Color.FromArgb( 255, 225, 225, 225 );
            }
            else
            {
                this.BackColor = Color.White;
                e.Effect = DragDropEffects.None;
            }
        }

        private void DragLeaveEvent( object sender, EventArgs e )
        {
            this.BackColor = Color.White;
        }

        private void DragOverEvent( object sender, DragEventArgs e )
        {
            if (mDragOver != null)
                mDragOver( sender, e );
        }

        private void DragDropEvent(object sender, DragEventArgs e)
        {
            // The highlight is cleared before the owner's handler runs.
            this.BackColor = Color.White;
            if ( mDragDrop != null )
            mDragDrop( sender, e );
        }


        public bool AddTopic( ref ExtendedWrappingButton inButton)
        {

            Controls.Add(inButton);
            return true;
        }
   
        public bool RemoveTopic(ExtendedWrappingButton inButton)
        {            
            Controls.Remove(inButton);
            return true;
        }

        public void Unload()
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            DragLeave -= new EventHandler(DragLeaveEvent);
            DragEnter -= new DragEventHandler(DragEnterEvent);
             DragDrop -= new DragEventHandler(DragDropEvent);            
            DragOver -= new DragEventHandler(DragOverEvent);
            // Clearing the owner's handlers means a later DragOver or DragDrop forwards nothing.
            mDragDrop = null;
            mDragOver = null;

        }
    
    }
}
