/*
 * Carries order shipping data whose validation requires a ship name and shipper, leaving freight
 * and shipped date optional.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;


using JQueryLinq;
using StemaCore;
using StemaAspMvc;
using System.Net.Mail;
using Commons;

namespace Application1
{
    public class OrderViewModel
    {
        [Required]
        public string ShipName { get; set; }

        /// <summary>
        /// Nullable, so a missing shipper fails Required instead of becoming zero.
        /// </summary>
        [Required]
        public int? ShipVia { get; set; }

        public decimal? Freight { get; set; }

        public DateTime? ShippedDate { get; set; }

    }

}
