/*
 * Describes a placed construction section by its integer grid cell, world position, yaw angle and
 * orientation, and derives the nearby grid slots it relates to. Each query method builds an array
 * of SectionChild values at offsets around X, Y, Z. Each slot is tagged with a center, wall or
 * ground orientation through the three private helpers. Each SectionChild computes its own world
 * Position when it is built, and CompareTo tests whether a section occupies exactly that cell and
 * orientation.
 */
using System;
using UnityEngine;

namespace Construct.Model
{
    [Serializable]
    public class Section
    {
        public string Uid;
        public string Element;

        public int X;
        public int Y;
        public int Z;

        public Vector3 Position;

        public int Angle;
        public Air Orientation;

        private const Air _wallAir = Air.LowerFront | Air.LowerBack |
                                     Air.LowerLeft | Air.LowerRight |
                                     Air.UpperFront | Air.UpperBack |
                                     Air.UpperLeft | Air.UpperRight |
                                     Air.Center;

        private const Air _centerAir = Air.Center;
        private const Air _groundAir = Air.Ground;

        public Section()
        {
            // Even the parameterless constructor assigns a fresh uid, so a default-built section
            // always starts with one, and GenerateGuid can replace it later.
            Uid = Guid.NewGuid().ToString();
        }

        public Section(Location location, Air orientation, string element, Vector3 position, Quaternion rotation)
        {
            Uid = Guid.NewGuid().ToString();
            
            X = location.X;
            Y = location.Y;
            Z = location.Z;

            Orientation = orientation;
            Element = element;

            // Only the yaw is kept, truncated to an int; for example, a rotation of 90.7 degrees
            // about y is stored as 90.
            Angle = (int) rotation.eulerAngles.y;
            Position = position;
        }

        public void GenerateGuid()
        {
            Uid = Guid.NewGuid().ToString();
        }

        public SectionChild[] Ground()
        {
            // A ground section relates to its own cell as a center slot and to the four cells next
            // to it along X and Y as wall slots, all at the same Z.
            var childs = new[]
            {
                CenterChild(X, Y, Z),

                WallChild(X + 1, Y, Z),
                WallChild(X - 1, Y, Z),

                WallChild(X, Y + 1, Z),
                WallChild(X, Y - 1, Z),
            };

            return childs;
        }

        public SectionChild[] Wall()
        {
            SectionChild[] childs = null;

            var z = Z + 2;

            // Ground slots sit two Z steps above the wall. An angle of 0 or 180 places them along
            // X, and any other angle, such as 90 or 270 (or 45), places them along Y.
            if (Angle % 180 == 0)
            {
                childs = new[]
                {
                    GroundChild(X + 1, Y, z),
                    GroundChild(X - 1, Y, z),
                };
            }
            else
            {
                childs = new[]
                {
                    GroundChild(X, Y + 1, z),
                    GroundChild(X, Y - 1, z),
                };
            }

            return childs;
        }

        public SectionChild[] Center()
        {
            var childs = new SectionChild[25];

            // The 5 by 5 loop walks cells in steps of 2. Within a row startX runs from X-4 to X+4
            // and is then pulled back by 8, because the step after the last column is skipped. The
            // second coordinate starts at Y-4 and rises by 2 for each row. This gives 25 ground
            // slots two Z steps up.
            var startX = X - 4;
            var endX = Y - 4;

            var z = Z + 2;

            var k = 0;

            for (var i = 0; i < 5; i++)
            {
                for (var j = 0; j < 5; j++)
                {
                    childs[k++] = GroundChild(startX, endX, z);

                    if (j < 4)
                    {
                        startX += 2;
                    }
                }

                endX += 2;
                startX -= 8;
            }

            return childs;
        }

        public SectionChild[] SupportGround()
        {
            // 29 slots: 25 center slots from the same 5 by 5 pattern two Z steps below, then
            // indexes 25 to 28 hold wall slots beside the section's own X, Y.
            var size = 29;
            var childs = new SectionChild[size];

            var height = Z - 2;

            var startX = X - 4;
            var startY = Y - 4;

            var count = 0;

            for (var i = 0; i < 5; i++)
            {
                for (var j = 0; j < 5; j++)
                {
                    childs[count++] = CenterChild(startX, startY, height);

                    if (j < 4)
                    {
                        startX += 2;
                    }
                }

                startY += 2;
                startX -= 8;
            }

            childs[size - 4] = WallChild(X + 1, Y, height);
            childs[size - 3] = WallChild(X - 1, Y, height);
            childs[size - 2] = WallChild(X, Y + 1, height);
            childs[size - 1] = WallChild(X, Y - 1, height);

            return childs;
        }

        public SectionChild[] SupportAir()
        {
            var childs = new SectionChild[10];

            var height = Z - 2;

            // Five center slots two Z steps below, on the cell and its four X/Y neighbours, plus
            // wall slots on the same four neighbours.
            childs[0] = CenterChild(X, Y, height);
            childs[1] = CenterChild(X + 1, Y, height);
            childs[2] = CenterChild(X - 1, Y, height);
            childs[3] = CenterChild(X, Y + 1, height);
            childs[4] = CenterChild(X, Y - 1, height);

            childs[6] = WallChild(X + 1, Y, height);
            childs[7] = WallChild(X - 1, Y, height);
            childs[8] = WallChild(X, Y + 1, height);
            childs[9] = WallChild(X, Y - 1, height);

            return childs;
        }

        public SectionChild[] SupportWall()
        {
            SectionChild[] childs = null;
            // Uses the same axis choice as Wall, but the ground slots stay at the section's own Z.
            if (Angle % 180 == 0)
            {
                childs = new[]
                {
                    GroundChild(X + 1, Y, Z),
                    GroundChild(X - 1, Y, Z),
                };
            }
            else
            {
                childs = new[]
                {
                    GroundChild(X, Y + 1, Z),
                    GroundChild(X, Y - 1, Z),
                };
            }

            return childs;
        }

        public SectionChild[] SupportBarrle()
        {
            var childs = new[] {GroundChild(X, Y, Z)};

            return childs;
        }

        private SectionChild CenterChild(int x, int y, int z)
        {
            return new SectionChild(x, y, z, Air.Center);
        }

        private SectionChild WallChild(int x, int y, int z)
        {
            return new SectionChild(x, y, z, Utils.Sections.WallAir);
        }

        private SectionChild GroundChild(int x, int y, int z)
        {
            return new SectionChild(x, y, z, Air.Ground);
        }
    }

    public struct SectionChild
    {
        public int X;
        public int Y;
        public int Z;

        public Air Orientation;
        public Vector3 Position;

        /// <summary>
        /// Position gets a default value first, because a struct constructor must assign every
        /// field before it can pass this to Coordinates.ToWorld.
        /// </summary>
        public SectionChild(int x, int y, int z, Air orientation)
        {
            X = x;
            Y = y;
            Z = z;

            Orientation = orientation;
            Position = new Vector3();

            Position = Coordinates.ToWorld(this);
        }

        public SectionChild(Location location, Air orientation)
        {
            X = location.X;
            Y = location.Y;
            Z = location.Z;

            Orientation = orientation;
            Position = new Vector3();

            Position = Coordinates.ToWorld(this);
        }

        /// <summary>
        /// Matches only on grid cell and orientation; Position and the section's Angle are ignored.
        /// </summary>
        public bool CompareTo(Section section)
        {
            return section.X == X && section.Y == Y && section.Z == Z && section.Orientation == Orientation;
        }
    }
}
