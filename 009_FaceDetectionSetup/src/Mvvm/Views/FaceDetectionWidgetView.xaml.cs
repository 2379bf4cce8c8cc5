/*
 * Widget code-behind that turns a left click on the live image into source-pixel coordinates for a
 * mirror move.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FaceDetectionSetup.Mvvm.ViewModels;

namespace FaceDetectionSetup.Mvvm.Views;

public partial class FaceDetectionWidgetView
{
    public FaceDetectionWidgetView()
    {
        InitializeComponent();
    }
    
    
    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var viewModel = (FaceDetectionWidgetViewModel)DataContext;
        var liveViewImage = viewModel.IsGenICam ? LiveViewImageGenICam : LiveViewImage;


        var position = e.GetPosition(liveViewImage);
        var pixelHeight = liveViewImage.Source.Height;
        var pixelWidth = liveViewImage.Source.Width;

        // Scales from the displayed size to the source size, clamps into 0 to width, and rounds
        // down to a multiple of 4. For example, with ActualWidth 640, source width 1280 and a
        // click at x 100.7, the scaled value 201.4 floors to 201, and 201 / 4 * 4 gives 200.
        var pixelX = (int)Math.Floor(position.X / liveViewImage.ActualWidth * pixelWidth);
        var pixelY = (int)Math.Floor(position.Y / liveViewImage.ActualHeight * pixelHeight);
        
        pixelX = (int)Math.Min(Math.Max(pixelX, 0), pixelWidth) / 4 * 4;
        pixelY = (int)Math.Min(Math.Max(pixelY, 0), pixelHeight) / 4 * 4;

        viewModel.MoveMirrorToClickedPosition(pixelX, pixelY);
    }
}
