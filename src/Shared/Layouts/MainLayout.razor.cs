/*
 * Injects the CSS helper that MainLayout's modal open and close methods use to toggle the table
 * head.
 */
using CostumAuthBlazorServer.Services;
using FiscalDrive.Models.ApiModels.AuthModels;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;


namespace FiscalDrive.Shared.Layouts
{
    public partial class MainLayout
    {
        [Inject] private CssHelperJsService cssHelper { get; set; }
    }
}
