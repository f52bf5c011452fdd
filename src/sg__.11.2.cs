internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
    internal partial class mq : System.Collections.Generic.IComparer<sg_炌.mq.mr>
    {
        /// <summary>
        /// Fills the font-style outputs A_2 to A_5 from the rule list found for the two ints A_0
        /// and A_1. Nothing happens unless the 梶 bit is set in caj.栿. When the bit is clear, the
        /// lookup returns null or the list is null, every output keeps the value the caller passed
        /// in.
        /// </summary>
        internal void 査(int A_0, int A_1, ref sg_狟.xa A_2, ref SpreadsheetGear.UnderlineStyle A_3, ref SpreadsheetGear.Color A_4, ref bool A_5, ref bool A_6)
        {
            if ((this.caj.栿 & sg_炌.mq.nv.梶) != 0)
            {
                // A_6 is passed on by reference to the lookup overload, so the lookup can set it
                // even when no rules are found.
                sg_炌.mq.nq nq = this.査(A_0, A_1, ref A_6);
                if (nq != null)
                {
                    sg_渨<sg_炌.mq.mr> rules = nq.栿();
                    if (rules != null)
                    {
                        // The shared mask starts with five bits set and is passed by reference to
                        // every rule in list order. Earlier rules get the first chance at the
                        // outputs.
                        sg_狟.xa xa = sg_狟.xa.検 | sg_狟.xa.椭 | sg_狟.xa.椾 | sg_狟.xa.概 | sg_狟.xa.榤;
                        int i = rules.梶();
                        for (int j = 0; j < i; j++)
                        {
                            rules.桐(j).査(ref xa, ref A_2, ref A_3, ref A_4, ref A_5);
                            // When a rule leaves the mask at zero, the remaining rules are not
                            // visited at all. Their values can then no longer reach A_2 to A_5.
                            if (xa == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same lookup-then-walk pattern as the font overload, gated by the 桐 bit, and
        /// fills the single sg_狰 output. Each rule gets a bool that starts true. The walk stops at
        /// the first rule that leaves it false.
        /// </summary>
        internal void 査(int A_0, int A_1, ref sg_狰 A_2, ref bool A_3)
        {
            if ((this.caj.栿 & sg_炌.mq.nv.桐) != 0)
            {
                sg_炌.mq.nq nq = this.査(A_0, A_1, ref A_3);
                if (nq != null)
                {
                    sg_渨<sg_炌.mq.mr> rules = nq.栿();
                    if (rules != null)
                    {
                        bool flag = true;
                        int i = rules.梶();
                        for (int j = 0; j < i; j++)
                        {
                            rules.桐(j).査(ref flag, ref A_2);
                            if (!flag)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same pattern, gated by the 梥 bit, for pattern, the two colors and the sg_狎.wm
        /// output. Each rule also receives the looked-up entry nq. The mask starts at 桡, and the
        /// walk ends once a rule drives it to zero.
        /// </summary>
        internal void 査(int A_0, int A_1, ref SpreadsheetGear.Pattern A_2, ref SpreadsheetGear.Color A_3, ref SpreadsheetGear.Color A_4, ref sg_狎.wm A_5, ref bool A_6)
        {
            if ((this.caj.栿 & sg_炌.mq.nv.梥) != 0)
            {
                sg_炌.mq.nq nq = this.査(A_0, A_1, ref A_6);
                if (nq != null)
                {
                    sg_渨<sg_炌.mq.mr> rules = nq.栿();
                    if (rules != null)
                    {
                        sg_狎.wr wr = sg_狎.wr.桡;
                        int i = rules.梶();
                        for (int j = 0; j < i; j++)
                        {
                            rules.桐(j).査(nq, ref wr, ref A_2, ref A_3, ref A_4, ref A_5);
                            if (wr == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises cao to at least A_0 and never lowers it. With cao = 5, a call with 3 leaves 5 and
        /// a call with 8 stores 8.
        /// </summary>
        internal void 栌(int A_0)
        {
            if (A_0 > this.cao)
            {
                this.cao = A_0;
            }
        }

        /// <summary>
        /// Pre-increments cao and returns the new value. With cao = 5 it stores and returns 6. Any
        /// value handed out here is larger than every value recorded earlier through 栌(int), as
        /// long as cao has not been reset.
        /// </summary>
        internal int 桲()
        {
            sg_炌.mq self = this;
            int result = self.cao + 1;
            self.cao = result;
            return result;
        }

        /// <summary>
        /// Passes A_0 to every item in cap. All items share one range variable, which starts null
        /// and is passed by reference, so a range set up by one item is seen by the next.
        /// </summary>
        internal void 査(sg_炝.潫 A_0)
        {
            sg_欉 range = null;
            for (int i = 0; i < this.can; i++)
            {
                sg_炌.mq.mr.mt item = this.cap[i];
                item.査(A_0, ref range);
                // An item whose 棩() is false after the update goes to 査(int). i is decremented so
                // the same index is examined again on the next pass, which is what keeps the next
                // item from being skipped if the list shifts down. Example: with can = 3 and item
                // 0 failing, i becomes -1, then 0 again.
                if (!item.棩())
                {
                    this.査(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Collects rules for the rectangle A_0 to A_3 that match filter A_4, and reports in A_5.
        /// It first runs the pending merge pass through 栝(1). A_5 is set to 査 before any check, so
        /// it has a defined value even when nothing is scanned.
        /// </summary>
        internal sg_渨<sg_炌.mq.mr> 査(int A_0, int A_1, int A_2, int A_3, sg_炌.mq.nv A_4, out sg_炌.mq.nv A_5)
        {
            this.栝(1);
            sg_渨<sg_炌.mq.mr> result = null;
            A_5 = sg_炌.mq.nv.査;
            // The scan is skipped when no bit of A_4 has ever been recorded in car, or when sg_略.査
            // rejects the four ints. In either case null is returned.
            if (this.栌(A_4) && sg_略.査(A_0, A_1, A_2, A_3))
            {
                for (int i = 0; i < this.can; i++)
                {
                    // Every item may add to result by reference, so result stays null until some
                    // item actually contributes.
                    this.cap[i].査(A_0, A_1, A_2, A_3, ref result, A_4, ref A_5);
                }
                if (result != null)
                {
                    // The gathered list is given this instance, whose IComparer orders rules by
                    // 梥(). That means rules are compared by their cax value.
                    result.査(this);
                }
            }
            return result;
        }

        /// <summary>
        /// Resets cao to 0, then lets every item renumber itself through the shared ref counter, in
        /// cap order. A_3 ends true only if no item matches A_0, or exactly one does and that one
        /// also passes 栌(A_0). This is the same test as 栝(om), but it has no early exit, because
        /// every item must still receive its 査 call.
        /// </summary>
        internal void 査(sg_炌.om A_0, sg_渨<sg_炌.mq.mr> A_1, out sg_炌.mq.mr.mt A_2, out bool A_3, int A_4)
        {
            this.栝(A_4);
            this.cao = 0;
            A_2 = null;
            A_3 = true;
            bool flag = false;
            for (int i = 0; i < this.can; i++)
            {
                sg_炌.mq.mr.mt item = this.cap[i];
                bool flag2 = item.栝(A_0);
                if (flag2)
                {
                    if (flag)
                    {
                        A_3 = false;
                    }
                    else
                    {
                        flag = true;
                        if (!item.栌(A_0))
                        {
                            A_3 = false;
                        }
                    }
                    // A_2 becomes the first matching item that also passes 栮(A_0). Items that
                    // don't match A_0 are never candidates, even if 栮 would accept them.
                    if (A_2 == null && item.栮(A_0))
                    {
                        A_2 = item;
                    }
                }
                item.査(A_0, A_1, flag2, ref this.cao);
            }
            A_1.査(this);
        }

        /// <summary>
        /// Returns the first item in cap for which 栮(A_0) is true, or null when there is none. It
        /// runs the pending merge pass first, so merged items are not found twice.
        /// </summary>
        internal sg_炌.mq.mr.mt 栌(sg_炌.om A_0)
        {
            this.栝(1);
            for (int i = 0; i < this.can; i++)
            {
                sg_炌.mq.mr.mt item = this.cap[i];
                if (item.栮(A_0))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The merge pass runs only when the counter cam is at least A_0 and positive. Once it
        /// runs, cam is reset to 0, even when there are fewer than two items and nothing is
        /// compared. Callers that pass 1 trigger it whenever cam is non-zero.
        /// </summary>
        internal void 栝(int A_0)
        {
            if (this.cam >= A_0 && this.cam > 0)
            {
                if (this.can > 1)
                {
                    // The two area sets are taken from the workbook and emptied before use, so
                    // leftovers from an earlier pass don't count.
                    sg_欉 seen = this.caq.coh.殳();
                    sg_欉 duplicates = this.caq.coh.毄();
                    seen.栝();
                    duplicates.栝();
                    for (int i = 0; i < this.can; i++)
                    {
                        sg_欉 area = this.cap[i].梶();
                        // An area goes into duplicates as soon as seen.桐 accepts it, meaning it
                        // was already met among the earlier items.
                        if (seen.桐(area))
                        {
                            duplicates.査(area);
                        }
                        seen.査(area);
                    }
                    // Sized to the item count, this holds one representative per distinct item and
                    // is used to find items that can be folded together.
                    sg_玉<sg_炌.mq.mr.mt>.rk unique = new sg_玉<sg_炌.mq.mr.mt>.rk(this.can);
                    // This walks cap from the end. If 栌(mt) shortens the list, the indexes of the
                    // items not yet visited stay unchanged.
                    for (int i = this.can; i-- > 0; )
                    {
                        sg_炌.mq.mr.mt mt = this.cap[i];
                        if (mt.楏())
                        {
                            sg_欉 itemArea = mt.梶();
                            // Only items whose 楏() is true and whose area was never flagged as a
                            // duplicate take part. Items sharing an area are left as they are.
                            if (!duplicates.桐(itemArea))
                            {
                                sg_炌.mq.mr.mt mt2 = unique.梔(mt);
                                // 梔 returned an earlier-registered item instead of mt. mt's
                                // content is folded into that item, and mt is then passed to 栌.
                                if (mt2 != mt)
                                {
                                    mt2.査(mt);
                                    this.栌(mt);
                                }
                            }
                        }
                    }
                }
                this.cam = 0;
            }
        }

        internal void 栌(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
        {
            // Passes the six ints to every item. Items whose 棩() is then false go to 査(int), and
            // the index is revisited, as in the single-argument update loop.
            for (int i = 0; i < this.can; i++)
            {
                sg_炌.mq.mr.mt item = this.cap[i];
                item.栌(A_0, A_1, A_2, A_3, A_4, A_5);
                if (!item.棩())
                {
                    this.査(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Returns true when no item matches A_0, or exactly one matches and that item passes
        /// 栌(A_0). The loop stops at the first failure. Example: matches at indexes 1 and 3 give
        /// true at 1 (if 栌 holds), then false at 3.
        /// </summary>
        internal bool 栝(sg_炌.om A_0)
        {
            bool result = true;
            bool flag = false;
            for (int i = 0; i < this.can; i++)
            {
                sg_炌.mq.mr.mt item = this.cap[i];
                if (item.栝(A_0))
                {
                    if (flag)
                    {
                        result = false;
                        break;
                    }
                    flag = true;
                    if (!item.栌(A_0))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Registers A_0 (or finds an existing item it merges into), then sets on the surviving
        /// item a span of A_3 positions along the first coordinate at a fixed second coordinate.
        /// Example: A_1 = 4, A_2 = 2, A_3 = 3 gives (4, 2, 6, 2).
        /// </summary>
        internal sg_炌.mq.mr.mt 査(sg_炌.mq.mr.mt A_0, int A_1, int A_2, int A_3)
        {
            sg_炌.mq.mr.mt item = this.栝(A_0);
            item.査(A_1, A_2, A_1 + A_3 - 1, A_2);
            return item;
        }

        /// <summary>
        /// Looks for the first existing item for which 査(A_0, false) is true. On a hit, A_0.榓() is
        /// called and the existing item is returned in its place. With no hit, A_0 is passed to 査
        /// and returned itself. Callers compare the result with what they passed in to tell which
        /// case happened.
        /// </summary>
        internal sg_炌.mq.mr.mt 栝(sg_炌.mq.mr.mt A_0)
        {
            int i = 0;
            while (true)
            {
                if (i == this.can)
                {
                    this.査(A_0);
                    break;
                }
                sg_炌.mq.mr.mt item = this.cap[i];
                if (item.査(A_0, false))
                {
                    A_0.榓();
                    A_0 = item;
                    break;
                }
                i++;
            }
            return A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int 梃()
        {
            return this.can;
        }

        /// <summary>
        /// Accepts only the ten listed condition types, which are the ones set up without
        /// caller-supplied formulas. Any other type throws ArgumentException.
        /// </summary>
        internal void 査(SpreadsheetGear.FormatConditionType A_0)
        {
            switch (A_0)
            {
                case SpreadsheetGear.FormatConditionType.ColorScale:
                case SpreadsheetGear.FormatConditionType.Databar:
                case SpreadsheetGear.FormatConditionType.Top10:
                case SpreadsheetGear.FormatConditionType.IconSets:
                case SpreadsheetGear.FormatConditionType.UniqueValues:
                case SpreadsheetGear.FormatConditionType.BlanksCondition:
                case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
                case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
                case SpreadsheetGear.FormatConditionType.ErrorsCondition:
                case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
                    return;
            }
            throw new System.ArgumentException("Invalid conditional format type.");
        }

        /// <summary>
        /// Accepts only CellValue and Expression. The operator and the two strings are not examined
        /// here.
        /// </summary>
        internal void 査(SpreadsheetGear.FormatConditionType A_0, ref SpreadsheetGear.FormatConditionOperator A_1, string A_2, string A_3)
        {
            SpreadsheetGear.FormatConditionType formatConditionType = A_0;
            if (formatConditionType != SpreadsheetGear.FormatConditionType.CellValue && formatConditionType != SpreadsheetGear.FormatConditionType.Expression)
            {
                throw new System.ArgumentException("Invalid conditional format type.");
            }
        }

        /// <summary>
        /// The type must be TextString and the operator non-zero. Zero is the default, unset enum
        /// value.
        /// </summary>
        internal void 査(SpreadsheetGear.FormatConditionType A_0, SpreadsheetGear.ContainsOperator A_1, string A_2)
        {
            if (A_0 != SpreadsheetGear.FormatConditionType.TextString)
            {
                throw new System.ArgumentException("Invalid conditional format type.");
            }
            if (A_1 == 0)
            {
                throw new System.ArgumentException("Invalid text operator.");
            }
        }

        /// <summary>
        /// The type must be TimePeriod and the period non-zero.
        /// </summary>
        internal void 査(SpreadsheetGear.FormatConditionType A_0, SpreadsheetGear.TimePeriods A_1)
        {
            if (A_0 != SpreadsheetGear.FormatConditionType.TimePeriod)
            {
                throw new System.ArgumentException("Invalid conditional format type.");
            }
            if (A_1 == 0)
            {
                throw new System.ArgumentException("Invalid period operator.");
            }
        }

        /// <summary>
        /// Builds the parsed formulas for a new condition anchored at cell A_7. For the error,
        /// blank, text and period types, formula 1 is a generated A1 expression that uses the
        /// anchor cell's address. Otherwise it is parsed from A_4. A_9 is filled only for
        /// TextString (from A_6) and for CellValue or Expression (from A_5). It stays null for
        /// every other type.
        /// </summary>
        internal void 査(SpreadsheetGear.FormatConditionType A_0, SpreadsheetGear.FormatConditionOperator A_1, SpreadsheetGear.ContainsOperator A_2, SpreadsheetGear.TimePeriods A_3, string A_4, string A_5, string A_6, sg_炌.om A_7, out sg_炝.sw A_8, out sg_炝.sw A_9)
        {
            A_9 = null;
            int row = A_7.get_Row();
            int column = A_7.get_Column();
            sg_疇 parseContext = this.caq.欉();
            string text = null;
            sg_督 workbook = this.caq.coh;
            switch (A_0)
            {
                case SpreadsheetGear.FormatConditionType.TextString:
                {
                    string address = workbook.GetAddress(row, column);
                    // The search text is parsed as formula 2 with A_6 false. Text without a
                    // leading '=' therefore takes the literal path and is stored as a value.
                    A_9 = this.査(A_0, A_1, A_6, 2, row, column, false, false, parseContext);
                    // The shared ean buffer is cleared before the parsed text is written back into
                    // it. An empty buffer then means there was no search text.
                    workbook.ean.桐(0);
                    if (A_9 != null)
                    {
                        workbook.eai.査(ref workbook.eai.槗().dkn, this.caq, row, column, A_9, workbook.榓(), ref workbook.ean);
                    }
                    // With an empty buffer, the literal "" is used, so the generated formula still
                    // parses. Example for BeginsWith, address A1, text X: =LEFT(A1,LEN(X))=X.
                    string str = (workbook.ean.桲() != 0) ? workbook.ean.ToString() : "\"\"";
                    switch (A_2)
                    {
                        case SpreadsheetGear.ContainsOperator.BeginsWith:
                            text = string.Concat(new string[]
                            {
                                "=LEFT(",
                                address,
                                ",LEN(",
                                str,
                                "))=",
                                str
                            });
                            break;
                        case SpreadsheetGear.ContainsOperator.EndsWith:
                            text = string.Concat(new string[]
                            {
                                "=RIGHT(",
                                address,
                                ",LEN(",
                                str,
                                "))=",
                                str
                            });
                            break;
                        case SpreadsheetGear.ContainsOperator.DoesNotContain:
                            text = string.Concat(new string[]
                            {
                                "=ISERROR(SEARCH(",
                                str,
                                ",",
                                address,
                                "))"
                            });
                            break;
                        // Contains and any other operator value fall here. SEARCH returns an error
                        // when the text is absent, so NOT(ISERROR(...)) is true only when the text
                        // occurs.
                        default:
                            text = string.Concat(new string[]
                            {
                                "=NOT(ISERROR(SEARCH(",
                                str,
                                ",",
                                address,
                                ")))"
                            });
                            break;
                    }
                    break;
                }
                case SpreadsheetGear.FormatConditionType.ErrorsCondition:
                    text = "=ISERROR(" + workbook.GetAddress(row, column) + ")";
                    break;
                case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
                    text = "=NOT(ISERROR(" + workbook.GetAddress(row, column) + "))";
                    break;
                case SpreadsheetGear.FormatConditionType.BlanksCondition:
                    // TRIM makes a cell holding only spaces count as blank. With "  ", LEN(TRIM)
                    // is 0.
                    text = "=LEN(TRIM(" + workbook.GetAddress(row, column) + "))=0";
                    break;
                case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
                    text = "=LEN(TRIM(" + workbook.GetAddress(row, column) + "))>0";
                    break;
                case SpreadsheetGear.FormatConditionType.TimePeriod:
                {
                    string address2 = workbook.GetAddress(row, column);
                    switch (A_3)
                    {
                        case SpreadsheetGear.TimePeriods.Last7Days:
                            // FLOOR(...,1) drops the time of day. Example: TODAY = 100 and cell
                            // 95.7 give 95, and 100 - 95 = 5 ≤ 6 with 95 ≤ 100, so the result is
                            // true. 93.2 gives 7, which is false.
                            text = string.Concat(new string[]
                            {
                                "=AND(TODAY()-FLOOR(",
                                address2,
                                ",1)<=6,FLOOR(",
                                address2,
                                ",1)<=TODAY())"
                            });
                            break;
                        case SpreadsheetGear.TimePeriods.LastMonth:
                            text = string.Concat(new string[]
                            {
                                "=AND(MONTH(",
                                address2,
                                ")=MONTH(EDATE(TODAY(),0-1)),YEAR(",
                                address2,
                                ")=YEAR(EDATE(TODAY(),0-1)))"
                            });
                            break;
                        // WEEKDAY counts Sunday as 1. On a Wednesday (4), the condition keeps days
                        // 4 to 10 before today, which is the previous Sunday through Saturday.
                        case SpreadsheetGear.TimePeriods.LastWeek:
                            text = string.Concat(new string[]
                            {
                                "=AND(TODAY()-ROUNDDOWN(",
                                address2,
                                ",0)>=(WEEKDAY(TODAY())),TODAY()-ROUNDDOWN(",
                                address2,
                                ",0)<(WEEKDAY(TODAY())+7))"
                            });
                            break;
                        case SpreadsheetGear.TimePeriods.NextMonth:
                            text = string.Concat(new string[]
                            {
                                "=AND(MONTH(",
                                address2,
                                ")=MONTH(EDATE(TODAY(),0+1)),YEAR(",
                                address2,
                                ")=YEAR(EDATE(TODAY(),0+1)))"
                            });
                            break;
                        // On a Wednesday (4), the difference must be greater than 3 and less than
                        // 11. That keeps today+4 to today+10, which is the next Sunday through
                        // Saturday.
                        case SpreadsheetGear.TimePeriods.NextWeek:
                            text = string.Concat(new string[]
                            {
                                "=AND(ROUNDDOWN(",
                                address2,
                                ",0)-TODAY()>(7-WEEKDAY(TODAY())),ROUNDDOWN(",
                                address2,
                                ",0)-TODAY()<(15-WEEKDAY(TODAY())))"
                            });
                            break;
                        case SpreadsheetGear.TimePeriods.ThisMonth:
                            text = string.Concat(new string[]
                            {
                                "=AND(MONTH(",
                                address2,
                                ")=MONTH(TODAY()),YEAR(",
                                address2,
                                ")=YEAR(TODAY()))"
                            });
                            break;
                        // On a Wednesday (4), this allows up to 3 days back and up to 3 days
                        // ahead, which covers Sunday through Saturday of the current week.
                        case SpreadsheetGear.TimePeriods.ThisWeek:
                            text = string.Concat(new string[]
                            {
                                "=AND(TODAY()-ROUNDDOWN(",
                                address2,
                                ",0)<=WEEKDAY(TODAY())-1,ROUNDDOWN(",
                                address2,
                                ",0)-TODAY()<=7-WEEKDAY(TODAY()))"
                            });
                            break;
                        case SpreadsheetGear.TimePeriods.Today:
                            text = "=FLOOR(" + address2 + ",1)=TODAY()";
                            break;
                        case SpreadsheetGear.TimePeriods.Tomorrow:
                            text = "=FLOOR(" + address2 + ",1)=TODAY()+1";
                            break;
                        // Yesterday and any other period value fall here.
                        default:
                            text = "=FLOOR(" + address2 + ",1)=TODAY()-1";
                            break;
                    }
                    break;
                }
                case SpreadsheetGear.FormatConditionType.CellValue:
                case SpreadsheetGear.FormatConditionType.Expression:
                    A_9 = this.査(A_0, A_1, A_5, 2, row, column, false, false, parseContext);
                    break;
            }
            // Generated text is parsed with A_7 true, which forces A1 references and the
            // generated-formula context regardless of the workbook's reference style.
            if (text != null)
            {
                A_8 = this.査(A_0, A_1, text, 1, row, column, false, true, parseContext);
                return;
            }
            A_8 = this.査(A_0, A_1, A_4, 1, row, column, false, false, parseContext);
        }

        /// <summary>
        /// Parses one condition formula. A_3 is 1 or 2. A_6 forces formula parsing even without
        /// '='. A_7 marks internally generated text. A null or empty string gives null. Text
        /// starting with '=' is parsed as a formula. Other text becomes a number, date, boolean or
        /// text constant.
        /// </summary>
        internal sg_炝.sw 査(SpreadsheetGear.FormatConditionType A_0, SpreadsheetGear.FormatConditionOperator A_1, string A_2, int A_3, int A_4, int A_5, bool A_6, bool A_7, sg_疇 A_8)
        {
            bool flag = false;
            // A second formula is allowed only for TextString and for CellValue with Between or
            // NotBetween. Example: CellValue with Greater passed with index 2 throws.
            if (A_0 != SpreadsheetGear.FormatConditionType.CellValue)
            {
                if (A_0 == SpreadsheetGear.FormatConditionType.TextString)
                {
                    flag = true;
                }
            }
            else
            {
                SpreadsheetGear.FormatConditionOperator formatConditionOperator = A_1;
                if (formatConditionOperator == SpreadsheetGear.FormatConditionOperator.Between || formatConditionOperator == SpreadsheetGear.FormatConditionOperator.NotBetween)
                {
                    flag = true;
                }
            }
            sg_炝.sw result;
            if (A_2 != null && A_2.Length != 0)
            {
                if (A_3 != 1 && !flag)
                {
                    throw new System.ArgumentException("Conditional format requires only one formula.");
                }
                sg_炌 sheet = this.caq;
                sg_督 workbook = sheet.coh;
                sg_犛 formulas = workbook.eai;
                // Without A_7, A1 style is forced when A_6 is set and sheet.coj.汮() is false.
                // Otherwise the workbook's own style applies.
                if (A_2[0] == '=' || A_6)
                {
                    SpreadsheetGear.ReferenceStyle referenceStyle;
                    if (A_7)
                    {
                        A_8 = sg_疇.氈;
                        referenceStyle = SpreadsheetGear.ReferenceStyle.A1;
                    }
                    else
                    {
                        if (A_6 && !sheet.coj.汮())
                        {
                            referenceStyle = SpreadsheetGear.ReferenceStyle.A1;
                        }
                        else
                        {
                            referenceStyle = workbook.榓();
                        }
                    }
                    sg_炝.sw sw = formulas.査(A_8, A_2, sheet, A_4, A_5, sg_猁.査, referenceStyle, sheet, default(sg_犛.vy.vz), true, false, false, false);
                    // The parser signals failure with null, which is turned into an
                    // ArgumentException here.
                    if (sw == null)
                    {
                        throw new System.ArgumentException("Invalid conditional format formula.");
                    }
                    // formulas.楱() runs after each successful parse. The copy path does the same
                    // after each formula it translates.
                    sw.犊();
                    formulas.楱();
                    result = sw;
                }
                else
                {
                    // The literal text is placed in the workbook's shared eao buffer and read from
                    // there. Both the reader and the text-constant fallback use that buffer.
                    workbook.eao.桐(A_2);
                    sg_炝.sw sw = null;
                    bool converted = false;
                    sg_皗 reader = new sg_皗(A_8, workbook.eao);
                    reader.楏();
                    // Numeric, date and boolean conversion is tried only for the listed types. For
                    // TextString, a value like "123" stays text.
                    if (A_0 == SpreadsheetGear.FormatConditionType.CellValue || A_0 == SpreadsheetGear.FormatConditionType.Expression || A_0 == SpreadsheetGear.FormatConditionType.ColorScale || A_0 == SpreadsheetGear.FormatConditionType.Databar || A_0 == SpreadsheetGear.FormatConditionType.IconSets)
                    {
                        double d = 0.0;
                        int num = 0;
                        bool b;
                        if (reader.査(ref d, false, false) != sg_皗.ym.棇)
                        {
                            sw = formulas.栌(formulas.査(d));
                            converted = true;
                        }
                        else if (reader.査(ref d, ref num, sheet.coj.get_Date1904(), -1, false))
                        {
                            sw = formulas.栌(formulas.査(d));
                            converted = true;
                        }
                        else if (reader.査(out b) && reader.榵())
                        {
                            sw = formulas.栝(b);
                            converted = true;
                        }
                    }
                    if (!converted)
                    {
                        // Text constants are capped at 255 characters measured on the buffer.
                        // Longer text throws InvalidOperationException rather than
                        // ArgumentException.
                        if (sheet.coh.eao.桲() <= 255)
                        {
                            sw = formulas.栌(formulas.査(ref sheet.coh.eao, sheet.coj));
                        }
                        else
                        {
                            throw new System.InvalidOperationException(string.Format("Conditional format text limited to {0} characters.", 255));
                        }
                    }
                    sw.犊();
                    result = sw;
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Creates an item tied to sheet caq, hands it to 査, and only then loads A_0 into it.
        /// Unlike the sg_殳 overloads, it does not check whether loading succeeded.
        /// </summary>
        internal void 査(sg_烲 A_0)
        {
            sg_炌.mq.mr.mt value = new sg_炌.mq.mr.mt(this.caq);
            this.査(value);
            value.査(A_0);
        }

        internal void 査(sg_殳 A_0, bool A_1)
        {
            sg_炌.mq.mr.mt value = new sg_炌.mq.mr.mt(this.caq);
            this.査(value);
            // If loading fails, the item at the last index is passed to 査(int). That is the same
            // call the update loops use for items that fail 棩().
            if (!value.査(A_0, A_1))
            {
                this.査(this.can - 1);
            }
        }

        internal void 査(sg_殳 A_0)
        {
            sg_炌.mq.mr.mt value = new sg_炌.mq.mr.mt(this.caq);
            this.査(value);
            if (!value.査(A_0))
            {
                this.査(this.can - 1);
            }
        }

        /// <summary>
        /// Wraps this instance and A_0 in an nw object and registers its 査 method with A_0 under
        /// sg_殑.榓. A_0's delegate then holds a reference to this instance.
        /// </summary>
        internal void 栌(sg_殳 A_0)
        {
            sg_炌.mq.nw handler = new sg_炌.mq.nw();
            handler.ceo = A_0;
            handler.栌 = this;
            handler.ceo.栌(sg_殑.榓, new sg_渆(handler.査));
        }

        internal void 査(sg_毄 A_0)
        {
            // A_0.査() runs before any item is visited. The items are then passed in cap order.
            A_0.査();
            for (int i = 0; i < this.can; i++)
            {
                this.cap[i].査(A_0);
            }
        }

        /// <summary>
        /// First registers the area of every incoming item through 査. Only after that are the items
        /// merged one by one. An item that matches an existing one is folded into it, and 椭() is
        /// called on whichever item survives.
        /// </summary>
        internal void 査(System.Collections.Generic.List<sg_炌.mq.mr.mt> A_0)
        {
            int count = A_0.Count;
            for (int i = 0; i < count; i++)
            {
                this.査(A_0[i].梶());
            }
            for (int i = 0; i < count; i++)
            {
                sg_炌.mq.mr.mt item = A_0[i];
                sg_炌.mq.mr.mt merged = this.栝(item);
                if (merged != item)
                {
                    merged.査(item);
                }
                merged.椭();
            }
        }

        internal void 査(sg_炌.om A_0, ref System.Collections.Generic.List<sg_炌.mq.mr.mt> A_1)
        {
            for (int i = 0; i < this.can; i++)
            {
                // A_1 is passed by reference, so each item can add to the list, or replace it if
                // it is null.
                this.cap[i].査(A_0, ref A_1);
            }
        }

        internal void 栌(sg_烲 A_0)
        {
            if (this.can != 0)
            {
                for (int i = 0; i < this.can; i++)
                {
                    this.cap[i].栌(A_0);
                }
            }
        }

        private void 査(sg_炌.mq.nv A_0)
        {
            // Only ORs bits in. Nothing here clears a bit once it is recorded, and 栌(nv) reports
            // whether any requested bit was ever recorded.
            this.car |= A_0;
        }

        internal bool 栌(sg_炌.mq.nv A_0)
        {
            return (this.car & A_0) != 0;
        }

        int System.Collections.Generic.IComparer<sg_炌.mq.mr>.Compare(sg_炌.mq.mr A_0, sg_炌.mq.mr A_1)
        {
            // Orders rules by 梥() ascending. The result is negative when A_0's cax is smaller.
            // Example: 3 and 7 give -4.
            return A_0.梥() - A_1.梥();
        }

        internal partial class mr
        {
            private string cas;
            private sg_犊 cat;
            private SpreadsheetGear.FormatConditionOperator cau;
            private SpreadsheetGear.ContainsOperator cav;
            private SpreadsheetGear.TimePeriods caw;
            /// <summary>
            /// The value the comparer orders rules by, read through 梥().
            /// </summary>
            private int cax;
            /// <summary>
            /// Set through 査(bool), which ignores ColorScale, Databar and IconSets, so for those
            /// types the value stays as it was.
            /// </summary>
            private bool cay;
            private sg_炌.mq.nv caz;
            private SpreadsheetGear.FormatConditionType cba;
            /// <summary>
            /// First formula holder. The type-specific checks in 桐() treat it as required.
            /// </summary>
            private sg_炝.濳 cbb;
            /// <summary>
            /// Second formula holder. It is needed for CellValue Between and NotBetween, and it
            /// holds the parsed text for TextString.
            /// </summary>
            private sg_炝.濳 cbc;
            /// <summary>
            /// The owning item. 栌() and 栝() read through it, and the copy logic compares it with
            /// the target.
            /// </summary>
            private sg_炌.mq.mr.mt cbd;
            /// <summary>
            /// Type-specific data. The typed getters cast it with as, so each returns null when cbe
            /// is another subtype or null.
            /// </summary>
            private sg_炌.mq.mr.mw cbe;

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.om 栌()
            {
                return this.cbd.桲();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_瘱 栝()
            {
                return this.cbd.梃();
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal SpreadsheetGear.TimePeriods 栮()
            {
                return this.caw;
            }

            /// <summary>
            /// Returns false for ColorScale, Databar and IconSets in all cases. It also returns
            /// false for Top10 when A_0 &gt; 1, for AboveAverage when A_0 &gt; 1 and 棺().栮() holds,
            /// and for TextString when 桡() carries the 栝 bit. Every other type returns true.
            /// </summary>
            internal bool 査(int A_0)
            {
                SpreadsheetGear.FormatConditionType formatConditionType = this.cba;
                if (formatConditionType != SpreadsheetGear.FormatConditionType.TextString)
                {
                    if (formatConditionType != SpreadsheetGear.FormatConditionType.Top10)
                    {
                        if (formatConditionType != SpreadsheetGear.FormatConditionType.AboveAverageCondition)
                        {
                            switch (formatConditionType)
                            {
                                case SpreadsheetGear.FormatConditionType.ColorScale:
                                case SpreadsheetGear.FormatConditionType.Databar:
                                case SpreadsheetGear.FormatConditionType.IconSets:
                                    return false;
                            }
                        }
                        else
                        {
                            if (A_0 > 1 && this.棺().栮())
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (A_0 > 1)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if ((this.桡() & sg_炌.mq.mr.ms.栝) != 0)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Passes the owning workbook to both formula holders.
            /// </summary>
            internal void 栿()
            {
                sg_督 workbook = 槨().bpy;
                this.cbb.査(workbook);
                this.cbc.査(workbook);
            }

            /// <summary>
            /// Reports a missing required formula. CellValue needs formula 1, plus formula 2 for
            /// Between and NotBetween. The seven listed types need formula 1 only. Other types,
            /// such as ColorScale, never report one. Example: CellValue Between with only formula 1
            /// gives true.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal bool 桐()
            {
                SpreadsheetGear.FormatConditionType formatConditionType = this.cba;
                switch (formatConditionType)
                {
                    case SpreadsheetGear.FormatConditionType.CellValue:
                    {
                        if (this.cbb.査() == null)
                        {
                            return true;
                        }
                        SpreadsheetGear.FormatConditionOperator formatConditionOperator = this.cau;
                        if ((formatConditionOperator == SpreadsheetGear.FormatConditionOperator.Between || formatConditionOperator == SpreadsheetGear.FormatConditionOperator.NotBetween) && this.cbc.査() == null)
                        {
                            return true;
                        }
                        return false;
                    }
                    case SpreadsheetGear.FormatConditionType.Expression:
                    case SpreadsheetGear.FormatConditionType.TextString:
                    case SpreadsheetGear.FormatConditionType.BlanksCondition:
                    case SpreadsheetGear.FormatConditionType.TimePeriod:
                    case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
                    case SpreadsheetGear.FormatConditionType.ErrorsCondition:
                    case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
                        return this.cbb.査() == null;
                }
                return false;
            }

            /// <summary>
            /// For TextString, returns 栝 when formula 2 exists and its 槆() kind is not 概. Scale,
            /// bar and icon types defer to cbe.湊(). Every other case gives 栌.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.ms 桡()
            {
                SpreadsheetGear.FormatConditionType formatConditionType = this.cba;
                switch (formatConditionType)
                {
                    case SpreadsheetGear.FormatConditionType.TextString:
                    {
                        sg_炝.sw sw = this.cbc.査();
                        if (sw != null && sw.槆() != sg_炝.濢.栌.概)
                        {
                            return sg_炌.mq.mr.ms.栝;
                        }
                        break;
                    }
                    case SpreadsheetGear.FormatConditionType.ColorScale:
                    case SpreadsheetGear.FormatConditionType.Databar:
                    case SpreadsheetGear.FormatConditionType.IconSets:
                        return this.cbe.湊();
                }
                return sg_炌.mq.mr.ms.栌;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool 桲()
            {
                // True when either formula reports 榵(). A missing formula counts as false.
                return (this.cbb.査() != null && this.cbb.査().榵()) || (this.cbc.査() != null && this.cbc.査().榵());
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal SpreadsheetGear.FormatConditionOperator 梃()
            {
                return this.cau;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mt 梔()
            {
                return this.cbd;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal int 梥()
            {
                return this.cax;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool 梶()
            {
                return this.cay;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal void 査(bool A_0)
            {
                SpreadsheetGear.FormatConditionType formatConditionType = this.cba;
                switch (formatConditionType)
                {
                    case SpreadsheetGear.FormatConditionType.ColorScale:
                    case SpreadsheetGear.FormatConditionType.Databar:
                    case SpreadsheetGear.FormatConditionType.IconSets:
                        return;
                    default:
                        this.cay = A_0;
                        return;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal SpreadsheetGear.ContainsOperator 棇()
            {
                return this.cav;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool 棘()
            {
                // True when either formula reports 榓(), or when type data exists and reports 湛().
                return (this.cbb.査() != null && this.cbb.査().榓()) || (this.cbc.査() != null && this.cbc.査().榓()) || (this.cbe != null && this.cbe.湛());
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal SpreadsheetGear.FormatConditionType 棩()
            {
                return this.cba;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mw.桐 棺()
            {
                return this.cbe as sg_炌.mq.mr.mw.桐;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mw.nb 椋()
            {
                return this.cbe as sg_炌.mq.mr.mw.nb;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mw.栮 検()
            {
                return this.cbe as sg_炌.mq.mr.mw.栮;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mw.栿 椭()
            {
                return this.cbe as sg_炌.mq.mr.mw.栿;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mw.桡 椾()
            {
                return this.cbe as sg_炌.mq.mr.mw.桡;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal sg_炌.mq.mr.mw.桲 楏()
            {
                return this.cbe as sg_炌.mq.mr.mw.桲;
            }

            /// <summary>
            /// Copies this rule into owner A_0. A_1, when given, transforms each formula. A_2
            /// selects 歞() instead of 査() on the copy and allows sharing cat with the same owner.
            /// The type is set through 査(cba) before copying cbe, so copy.cbe must be non-null by
            /// then whenever this.cbe is.
            /// </summary>
            internal sg_炌.mq.mr 査(sg_炌.mq.mr.mt A_0, sg_炝.潼 A_1, bool A_2)
            {
                sg_炌.mq.mr copy = new sg_炌.mq.mr(A_0);
                copy.査(this.cba);
                copy.cau = this.cau;
                copy.cav = this.cav;
                copy.caw = this.caw;
                copy.cax = this.cax;
                copy.cay = this.cay;
                if (this.cbe != null)
                {
                    copy.cbe.湬(this.cbe);
                }
                if (this.cat != null)
                {
                    // With the same owner and A_2 set, the copy shares this rule's cat object,
                    // after 滴() is called on it. Otherwise cat is looked up through the target
                    // sheet's coj.
                    if (A_0 == this.cbd && A_2)
                    {
                        copy.cat = this.cat;
                        this.cat.滴();
                        copy.査();
                    }
                    else
                    {
                        copy.cat = A_0.槆().coj.檴().栝(this.cat);
                        if (A_2)
                        {
                            copy.歞();
                        }
                        else
                        {
                            copy.査();
                        }
                    }
                }
                sg_犛 formulas = A_0.槆().浭();
                // Without a transformer, the formula objects are stored on the copy through the
                // target's formula store as they are.
                if (A_1 == null)
                {
                    copy.cbb.査(formulas, this.cbb.査());
                    copy.cbc.査(formulas, this.cbc.査());
                }
                else
                {
                    sg_炝.sw sw = this.cbb.査();
                    if (sw != null)
                    {
                        // Each non-null formula is transformed with zero offsets and the copy's
                        // 槗() context. A_1.栝().楱() then runs once per transformed formula.
                        copy.cbb.査(formulas, A_1.査(sw, 0, 0, 0, 0, sg_猁.栌, copy.槗(), false));
                        A_1.栝().楱();
                    }
                    sw = this.cbc.査();
                    if (sw != null)
                    {
                        copy.cbc.査(formulas, A_1.査(sw, 0, 0, 0, 0, sg_猁.栌, copy.槗(), false));
                        A_1.栝().楱();
                    }
                }
                return copy;
            }

            /// <summary>
            /// Binds the rule to its owner and creates two empty formula holders. Operators, type
            /// and cax keep their default values.
            /// </summary>
            internal mr(sg_炌.mq.mr.mt A_0)
            {
                this.cbd = A_0;
                this.cbb = new sg_炝.濳();
                this.cbc = new sg_炝.濳();
            }

            /// <summary>
            /// The type goes through 査 rather than the field, so any type-specific setup runs
            /// before the operators and the two formulas are stored through the owner's 浭() store.
            /// </summary>
            internal mr(sg_炌.mq.mr.mt A_0, SpreadsheetGear.FormatConditionType A_1, SpreadsheetGear.FormatConditionOperator A_2, SpreadsheetGear.ContainsOperator A_3, SpreadsheetGear.TimePeriods A_4, sg_炝.sw A_5, sg_炝.sw A_6) : this(A_0)
            {
                this.査(A_1);
                this.cau = A_2;
                this.cav = A_3;
                this.caw = A_4;
                sg_犛 formulas = A_0.槆().浭();
                this.cbb.査(formulas, A_5);
                this.cbc.査(formulas, A_6);
            }
        }
    }
}
