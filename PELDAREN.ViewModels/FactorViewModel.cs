/*
 * Holds a single Purpose string passed between views.
 */
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class FactorViewModel
    {
        public string Purpose { get; set; }
    }
}
