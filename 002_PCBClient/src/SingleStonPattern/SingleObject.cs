/*
 * The static initializer creates one instance and getInstance hands it out, so every caller shares
 * the same LeakageState flag.
 */
namespace PCB_Client.SingleStonPattern
{
    public class SingleObject
    {
        //创建 SingleObject 的一个对象    
        private static SingleObject instance = new SingleObject();
 
        //让构造函数为 private，这样该类就不会被实例化    
        private SingleObject() { }
 
        //获取唯一可用的对象    
        public static SingleObject getInstance()
        {
            return instance;
        }
 //漏气状态变量
        public bool LeakageState = false;

        
    }
}
