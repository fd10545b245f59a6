/*
 * Inserts a child control into a container's children at a given position by copying the current
 * children into a new list in the wanted order, then clearing the collection and adding the list
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

namespace CustomControlLibrary.Common
{
    public class Extern
    {
        /// <summary>
        /// 容器插入子控件
        /// </summary>
        public static void Insert(Control parent, int index, Control value)
        {
            int cnt = parent.Controls.Count;
            // Capacity is one more than the current child count, leaving room for the inserted
            // control.
            ArrayList ctrls = new ArrayList(cnt + 1);

            // An index at or past the end appends, so with 3 children and index 5 the value
            // becomes the fourth child.
            if (cnt <= index)
            {
                index = cnt;
                foreach (Control ctrl in parent.Controls)
                {
                    ctrls.Add(ctrl);
                }

                ctrls.Add(value);
            }
            else
            {
                int i = 0;
                foreach (Control ctrl in parent.Controls)
                {
                    if (i < index)
                    {
                        ctrls.Add(ctrl);
                    }
                    else if (i == index)
                    {
                        // The value goes before the child now at index, so children a, b, c with
                        // index 1 become a, value, b, c.
                        ctrls.Add(value);
                        ctrls.Add(ctrl);
                    }
                    else
                    {
                        ctrls.Add(ctrl);
                    }

                    i++;
                }
            }

            // Clearing and then adding everything in one AddRange call makes the list's order the
            // collection's new order.
            parent.Controls.Clear();
            parent.Controls.AddRange((Control[])ctrls.ToArray(typeof(Control)));
        }
    }
}
