/*
 * A tree of nodes in which each node is a list of child nodes with an Active flag and a Name. The
 * find method counts the active children that hold at least one active child with a fixed name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIVATO.Connoisseur.ViewModels;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;

namespace PRIVATO.Connoisseur.Controls.Views
{
    public class NestedActiveList : List<NestedActiveList>
    {
        public bool Active;
        public string Name;
        public void find() 
        {
            var active = (from item in this where item.Active && (from suitem in item where suitem.Active && suitem.Name == "asdf" select suitem).Count() > 0 select item).Count();
        }
    }
}
