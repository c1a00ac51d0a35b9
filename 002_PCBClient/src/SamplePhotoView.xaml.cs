/*
 * Handles pointer and delete events on the sample image for an LcrAnalysisViewModel DataContext;
 * with any other DataContext every handler returns at once. While the pointer is over imageGrid,
 * each position inside the image bounds is passed to vm.Point2Temperature. The pointlabel box is
 * then moved next to the pointer and flipped left or up so it stays in the grid. When the drawing
 * canvas deletes a graphic, the area with the same GraphicsId is detached from the view model's
 * handlers and removed from AreaList, along with every text graphic that refers to it.
 */
using DrawToolsLib;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCB_Client
{
    public partial class SamplePhotoView : UserControl
    {
        public SamplePhotoView()
        {
            InitializeComponent();
            // 处理删除标定区域
            this.drawingCanvas.ObjectDeleted += new DrawingCanvas.ObjectDeletedEventHandler(drawingCanvas_ObjectDeleted);
            //处理鼠标进入时的小框信息显示
            this.imageGrid.MouseEnter += imageGrid_MouseEnter;
            //处理鼠标移动时的显示的小框信息
            this.imageGrid.MouseMove += imageGrid_MouseMove;
            //处理鼠标离开时的小框信息不显示
            this.imageGrid.MouseLeave += imageGrid_MouseLeave;
        }

        /// <summary>
        /// 处理鼠标进入时的小框信息显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imageGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            LcrAnalysisViewModel vm = this.DataContext as LcrAnalysisViewModel;
            if (vm==null)
            {
                return;
            }
            //让小框显示
            pointlabel.Visibility = Visibility.Visible;
            double px;
            double py;
            //获取坐标
            px = e.GetPosition(imageGrid).X;
            py = e.GetPosition(imageGrid).Y;
            //判断 坐标与最大坐标
            if (px > vm.ImgWidth - 1 || py > vm.ImgHeight - 1)
            {
                return;
            }
            //通过坐标求一个温度
            vm.Point2Temperature(px, py);
            //判改坐标改变点
            if (px > imageGrid.ActualWidth - pointlabel.ActualWidth)
            {
                px -= pointlabel.ActualWidth + 1;
            }
            else
            {
                px += 1;
            }
            if (py > pointlabel.ActualHeight)
            {
                py -= pointlabel.ActualHeight + 1;
            }
            else
            {
                py += 1;
            }
            pointlabel.Margin = new Thickness(px, py, 0, 0);
        }

        private void imageGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // 处理鼠标移动时的小框信息显示
            LcrAnalysisViewModel vm = this.DataContext as LcrAnalysisViewModel;
            if (vm==null ) { return ; }
            double px;
            double py;
            //获取坐标
            px = e.GetPosition(imageGrid).X;
            py = e.GetPosition(imageGrid).Y;
            // Checked before the label is shown, so moving outside the image leaves the label as
            // it was.
            if (px > vm.ImgWidth - 1 || py > vm.ImgHeight - 1)
            {
                return; 
            }

            if (pointlabel.Visibility != Visibility.Visible)
            {
                pointlabel.Visibility = Visibility.Visible;
            }
            vm.Point2Temperature(px, py);

            if (px > imageGrid.ActualWidth - pointlabel.ActualWidth)
            {
                px -= pointlabel.ActualWidth + 1;
            }
            else
            {
                px ++;
                // Unlike MouseEnter, placing the label right of the pointer is clamped so its
                // right edge never passes the grid edge.
                if (px+pointlabel.ActualWidth>=imageGrid.ActualWidth)
                {
                    px = imageGrid.ActualWidth - pointlabel.ActualWidth;
                }
            }
            if (py <= pointlabel.ActualHeight)
            {
                py ++;
            }
            else
            {
                py -= pointlabel.ActualHeight +1;
                // The upper placement is clamped at 0 so the label never starts above the grid.
                if (py<0)
                {
                    py = 0;
                }
            }
            pointlabel.Margin = new Thickness(px, py, 0, 0);
        }
        /// <summary>
        /// 处理鼠标离开时的小框信息不显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imageGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            LcrAnalysisViewModel vm = this.DataContext as LcrAnalysisViewModel;
            //验证
            if (vm == null)
            {
                return ;
            }
            //让小框不显示
            this.pointlabel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 处理删除标定区域
        /// </summary>
        /// <param name="objectId"></param>
        private void drawingCanvas_ObjectDeleted(int objectId)
        {
            LcrAnalysisViewModel vm = this.DataContext as LcrAnalysisViewModel;
            if (vm == null)
            {
                return;
            }
            // Walks from the end and returns after the first match, so if two areas share an id
            // only the last one is removed. Unsubscribing first stops the removed area from
            // calling back into the view model.
            for (int i = vm.AreaList.Count - 1; i > -1; i--)
            {
                if (objectId == vm.AreaList[i].GraphicsId)
                {
                    vm.AreaList[i].SetNameEventHandler -= vm.OnSetAreaName;
                    vm.AreaList[i].SelectedEventHandler -= vm.OnSelectedArea;
                    // Texts are removed by matching their RelateId against the deleted graphic's
                    // id, before the area entry itself goes.
                    drawingCanvas_TextDeleted(objectId);
                    vm.AreaList.RemoveAt(i);
                    return;
                }
            }
        }

        private void drawingCanvas_TextDeleted(int relateId)
        {
            // Iterates backwards so RemoveAt does not shift items still to be checked; every
            // matching text is removed, not only the first.
            for (int i = drawingCanvas.graphicsList.Count - 1; i > -1; i--)
            {
                GraphicsBase graphics = (GraphicsBase)drawingCanvas.graphicsList[i];
                if (graphics.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text)
                {
                    GraphicsTextBlock text = graphics as GraphicsTextBlock;
                    if (text.RelateId == relateId)
                    {
                        drawingCanvas.graphicsList.RemoveAt(i);
                    }
                }
            }
        }

    }
}
