/*
 * Plain data holder for one menu entry; none of its properties raise change notification.
 */
using System;

namespace PrilaTec.Classes
{
    public class Menu
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Image { get; set; }
        public bool Active { get; set; }
        public string Action { get; set; }
    }
}
