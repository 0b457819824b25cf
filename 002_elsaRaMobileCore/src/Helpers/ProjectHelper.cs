/*
 * Gets a project and its contract and order groups by project number. When online and not forced
 * offline, it first stores the server's rows in the local database, and it always returns the
 * result of a local load. Project rows, contract rows and the optional order rows are each turned
 * into local records. Contract and order rows are stored as ProjectGroup records whose type comes
 * from the row's Status column.
 */
using elsaRa.Mobile.CommonData.Models;
using System.Linq;

namespace elsaRa.Mobile.Core.Helpers
{
    internal class ProjectHelper
    {
        private Session session;

        public ProjectHelper(Session session)
        {
            this.session = session;
        }

        public Project GetProject(string projectNo, bool useOfflineData)
        {
            if (this.session.Online && !useOfflineData)
            {
                var transaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.GetProject);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.Project, projectNo);
                var res = this.session.ExecuteTransaction(transaction);

                if (res.Success)
                {
                    foreach (System.Data.DataRow row in res.Data.Tables[Common.Constants.TableNames.Project].Rows)
                    {
                        // Runs once for each returned project row, before that row is saved. It
                        // clears both the Project and ProjectGroup rows for the requested number.
                        // Group rows saved after this loop are not affected, but if no project row
                        // comes back, nothing is cleared before the groups are saved.
                        this.DeleteProject(projectNo);

                        var proj = new Project
                        {
                            ProjectNo = row["ProjNo"].ToString(),
                            Acct = row["Acct"].ToString(),
                            AcctName = row["AcctName"].ToString(),
                            Description = row["Descr"].ToString(),
                            DelAddr1 = row["DelAddr#1"].ToString(),
                            DelPostCode = row["DelPCode"].ToString()
                        };

                        session.DBData.Save(proj);
                    }

                    foreach (System.Data.DataRow row in res.Data.Tables[Common.Constants.TableNames.ProjectContracts].Rows)
                    {
                        var group = new ProjectGroup();
                        group.ContNo = row["ContNo"].ToString();
                        group.ProjectNo = row["ProjNo"].ToString();
                        group.GroupName = row["ProjGrpName"].ToString();

                        // Status 0 marks a QO contract, and any other value, such as 1 or 2, marks
                        // an OnHire contract.
                        if (System.Convert.ToInt32(row["Status"]) == 0)
                        {
                            group.Type = ProjectGroup.ProjectGroupTypeEnum.QO;
                        }
                        else
                        {
                            group.Type = ProjectGroup.ProjectGroupTypeEnum.OnHire;
                        }

                        session.DBData.Save(group);
                    }

                    // The orders table may be absent from the reply, so it is checked before it is
                    // read.
                    if (res.Data.Tables.Contains(Common.Constants.TableNames.ProjectOrders))
                    {
                        foreach (System.Data.DataRow row in res.Data.Tables[Common.Constants.TableNames.ProjectOrders].Rows)
                        {
                            var group = new ProjectGroup();
                            // The order number is stored in ContNo, so orders and contracts share
                            // one ProjectGroup shape and are told apart by Type.
                            group.ContNo = row["OrdNo"].ToString();
                            group.ProjectNo = row["ProjNo"].ToString();
                            group.GroupName = row["ProjGrpName"].ToString();

                            // Same mapping as for contracts: 0 becomes QOOrder and anything else
                            // becomes OnHireOrder.
                            if (System.Convert.ToInt32(row["Status"]) == 0)
                            {
                                group.Type = ProjectGroup.ProjectGroupTypeEnum.QOOrder;
                            }
                            else
                            {
                                group.Type = ProjectGroup.ProjectGroupTypeEnum.OnHireOrder;
                            }

                            session.DBData.Save(group);
                        }
                    }
                }
            }

            // Runs whether or not the refresh happened or succeeded, so an offline or failed call
            // returns what is already stored.
            return this.LoadProject(projectNo);
        }

        private Project LoadProject(string projectNo)
        {
            var value = from x in this.session.DBData.GetTable<Project>()
                        where x.ProjectNo == projectNo
                        select x;

            // Null when no project is stored for the number, in which case no groups are loaded.
            var proj = value.FirstOrDefault();

            if (proj != null)
            {
                // Groups are matched by project number, so this list holds both contract and order
                // groups.
                proj.Groups = (from x in session.DBData.GetTable<ProjectGroup>()
                               where x.ProjectNo == projectNo
                               select x).ToList();
            }

            return proj;
        }

        private void DeleteProject(string projectNo)
        {
            // Deletes by the project number only, with no depot or type condition.
            this.session.DBData.ExecuteNonQuery("Delete from Project Where ProjectNo = ?", projectNo);
            this.session.DBData.ExecuteNonQuery("Delete from ProjectGroup Where ProjectNo = ?", projectNo);
        }
    }
}
