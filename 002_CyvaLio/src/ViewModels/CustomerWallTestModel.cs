/*
 * Holds a news name, date and image source for one wall entry.
 */
using CyvaLio.Helpers;
using System;

namespace CyvaLio.ViewModels
{
    class CustomerWallTestModel
    {

        public string NewsName { get; set; }
        public DateTime Date { get; set; }
        public string ImageSource { get; set; }



    }
}
