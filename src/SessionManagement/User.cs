/*
 * Plain user record: the database id is fixed at construction while the name may be changed later,
 * and the constructor rejects a null name.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
    public class User
    {
        public User(int dbId, string name)
        {
            if (name == null) throw new ArgumentNullException("name");

            this.dbId = dbId;
            this.name = name;
        }

        public int DbId
        {
            get { return dbId; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int dbId;
        private string name;
    }
}
