/*
 * Parses a nested XML of maps, their levels and each level's enemies into maps, keyed by map name.
 * clear empties every level and every map, then the dictionary itself.
 */
using garvoTia.PreDefine;
using System.Collections.Generic;

    public class LevelsData : XmlDataReader
    {
        public Dictionary<string, MapDes> maps = new Dictionary<string, MapDes>();

        protected override void readDataImpl()
        {
            base.readDataImpl();

            // Attributes are read by position, so the file's attribute order must match these
            // indexes. A missing attribute throws, and int.Parse throws FormatException on text
            // that is not a whole number.
            foreach (XmlNode mapNode in mXmlParser.root.childs)
            {
                MapDes md = new MapDes();
                md.map = mapNode.attrValues[0];

                foreach (XmlNode levelNode in mapNode.childs)
                {
                    Level level = new Level();

                    level.level = int.Parse(levelNode.attrValues[0]);
                    level.enemys = int.Parse(levelNode.attrValues[1]);
                    level.enemyKinds = int.Parse(levelNode.attrValues[2]);
                    level.task = levelNode.attrValues[3];

                    foreach (XmlNode enemyNode in levelNode.childs)
                    {
                        Enemy enemy = new Enemy();

                        enemy.num = int.Parse(enemyNode.attrValues[0]);
                        enemy.name = enemyNode.attrValues[1];
                        enemy.mesh = int.Parse(enemyNode.attrValues[2]);
                        enemy.health = int.Parse(enemyNode.attrValues[3]);
                        enemy.maxHealth = int.Parse(enemyNode.attrValues[4]);
                        enemy.damage = int.Parse(enemyNode.attrValues[5]);
                        enemy.armor = int.Parse(enemyNode.attrValues[6]);
                        enemy.speed = int.Parse(enemyNode.attrValues[7]);
                        enemy.htime = int.Parse(enemyNode.attrValues[8]);
                        enemy.rank = int.Parse(enemyNode.attrValues[9]);
                        enemy.aiLevel = int.Parse(enemyNode.attrValues[10]);
                        enemy.pos = enemyNode.attrValues[11];

                        level.Add(enemy);
                    }

                    md.Add(level);
                }

                // Add throws if two maps share a name. DataMgr.getLevelInfo finds maps by
                // comparing this name.
                maps.Add(md.map, md);
            }
        }

        public void clear()
        {
            foreach (MapDes md in maps.Values)
            {
                foreach (Level level in md.mLevel)
                {
                    level.Clear();
                }
                md.Clear();
            }

            maps.Clear();
        }
    }
