/*
 * Holds one shared static flag, IsbLoyalSnippetOpen, which starts false.
 */
using Microsoft.Win32;
using System.Windows;
using lorlaVel.Connectors;
using lorlaVel.Connectors.GenericSnippetService;
using Newtonsoft.Json;

namespace RMHExtension.Helpers
{
    public static class SnippetServiceHelper
    {
        public static bool IsbLoyalSnippetOpen = false;
    }
}
